/*
 * A login card that can be greyed out: SetEnabled turns the content grid on or off and fades the
 * title colour, and disposing the card disposes its SVG canvas holder.
 */
using System;

using Microsoft.FSharp.Core;

using Xamarin.Forms;

namespace Views {
  namespace Login {
    [Serializable]
    internal partial class LoginCard : BasicViewsAndStyling.Card.Standard, IDisposable { 
      internal Color textCol;
      internal Color bgCol;
      internal Grid contentGrid;// to enable/disable text elements
      internal BasicViewsAndStyling.Labels.StandardSized title;
      internal BasicViewsAndStyling.SkiaCanvasHolder svgV;

      internal void SetEnabled(bool enabled) {
      contentGrid.IsEnabled = enabled;
      // When disabled, each colour channel is the midpoint of the text and background colours. For
      // example, red 1.0 on a background with red 0.0 gives 0.5. Alpha is not carried over.
      title.TextColor = enabled ? textCol : new Color(
            (textCol.R + bgCol.R) / 2
            , (textCol.G + bgCol.G) / 2
            , (textCol.B + bgCol.B) / 2
            );
      }
      void IDisposable.Dispose() => ((IDisposable)svgV).Dispose();

    }// class LoginCard 
  }// ns
}// ns
