/*
 * Shows an SVG icon that switches between a selected and an unselected image and color, and
 * exposes taps on the icon as an F# event. Setting Selected rebuilds the icon through setIcon,
 * which replaces the container's content. When isEnabled is false, the setter changes nothing.
 */
using System;
using FSUtils;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using Xamarin.Forms;
using Color = System.Drawing.Color;

namespace Views.BasicViewsAndStyling
{
  [Serializable]
  public partial class SelectableBoxV : ContentView, IDisposable
  {
    internal Color unselColor;
    internal bool isEnabled;
    internal SimpleCD disposables;
    internal ContentView container;
    internal double size;
    internal string selSvg;
    internal string unselSvg;
    internal Color selectedColor;
    internal bool selected;
    internal TapGestureRecognizer tapRecognizer;

    public bool Selected
    {
      set
      {
        if (this.isEnabled)
        {
          this.selected = value;
          this.setIcon();
        }
      }
    }

    /// <summary>
    /// Each call creates a new canvas holder and adds it to disposables, so holders pile up until
    /// Dispose. The tap recognizer is attached only when the box is enabled, so taps on a disabled
    /// box's icon reach no recognizer.
    /// </summary>
    internal void setIcon()
    {
      var (svg, acolor) =
        this.selected
          ? (this.selSvg, this.selectedColor)
          : (this.unselSvg, this.unselColor);
      var svgBox = new SkiaCanvasHolder(svg, FSharpOption<Color>.Some(acolor));
      this.disposables.Add(svgBox);
      View icon = svgBox.CanvasView;
      if (this.isEnabled)
      {
        icon.GestureRecognizers.Add(this.tapRecognizer);
      }
      icon.WidthRequest = this.size;
      this.container.Content = icon;
    }

    public IEvent<EventHandler, EventArgs> Clicked
    {
      get
      {
        var recognizer = this.tapRecognizer;
        // Each get builds a new event wrapper, but add and remove go straight to the single
        // tapRecognizer, so handlers subscribed through different gets still share it.
        return RuntimeHelpers.CreateEvent<EventHandler, EventArgs>(
          FuncConvert.FromAction<EventHandler>(handler => recognizer.Tapped += handler),
          FuncConvert.FromAction<EventHandler>(handler => recognizer.Tapped -= handler),
          FuncConvert.FromFunc<FSharpFunc<object, FSharpFunc<EventArgs, Unit>>, EventHandler>(
            callback => (sender, args) => callback.Invoke(sender).Invoke(args)));
      }
    }

    void IDisposable.Dispose()
    {
      this.disposables.Dispose();
    }
  }
}
