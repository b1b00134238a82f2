/*
 * Keeps layout state for a panel of figures. From it the panel derives each figure's width
 * including margins and borders, and one factor that shrinks all figures to fit the layout.
 */
using System;
using System.Linq;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Gjallarhorn;
using Xamarin.Forms;
using FSUtils;
using Views.Graph;
using ViewModel.GraphPanel;

namespace Views.GraphPanel {
/// A graph panel is a panel filled with "figures".
[System.Serializable]
public partial class GraphPanelV : global::System.IDisposable {
  internal global::Xamarin.Forms.StackLayout ContentLayout;
  internal SimpleCD Disposables;
  internal GraphPanelVM PanelModel;
  internal double platformViewScale;
  internal double margin;
  internal double borderW;
  internal double totalTargetWidths;
  internal double scaleFactor;
  /// <summary>
  /// Example: margin 5, border 1, target width 100 and platform scale 2 give (5 + 1) * 2 + 100 * 2
  /// = 212.
  /// </summary>
  internal double getWidthWithChrome(MachineFigure mf) {
    return (((((this.margin) + (this.borderW))) * (2.0)) + (mf.TargetWidth) * (
      this.platformViewScale
    ));
  }
  void global::System.IDisposable.Dispose() { this.Disposables.Dispose(); }
  /// <summary>
  /// Divides the width inside the padding by the scaled target total, capped at 1 so figures shrink
  /// but never grow; 600 free units over 400 * 2 gives 0.75.
  /// </summary>
  internal double getScaleFactor() {
    return global::System.Math.Min((((this.ContentLayout.Width) - (this.ContentLayout.Padding.Left)) - (this.ContentLayout.Padding.Right)) / ((this.totalTargetWidths) * (
      DevicePlatform.scaleFactor
    )),1.0);
  }
}
}
