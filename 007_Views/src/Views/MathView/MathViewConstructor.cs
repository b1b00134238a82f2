using System;
using SkiaSharp;
using Xamarin.Forms;
using CSharpMath.SkiaSharp;
using System.Drawing;
using Microsoft.FSharp.Core;

namespace Views.MathView {
  public partial class MathView {
    /// <summary>
    /// TeX drawn by a MathPainter at fontSize (device-scaled) in fgColor (black when None) on bgColor.
    /// A Resize layout asks for the formula's measured size (at least the minimum) along that axis;
    /// Center and Left place it in whatever size the view gets; Line puts the baseline at the given
    /// proportion of the view's height. isCrossedOut Some true strikes the formula through.
    /// </summary>
    public MathView(float fontSize, SKColor background, MathTextLayoutX textAlignmentx, MathTextLayoutY textAlignmenty, string text,
      FSharpOption<SKColor> fgColor, FSharpOption<bool> isCrossedOut) {
      this.horizontalLayout = textAlignmentx;
      this.verticalLayout = textAlignmenty;
      this.bgColor = background;
      this.isCrossedOut = isCrossedOut;
      this.scale = DevicePlatform.scaleFactor;
      this.margin = 2.0 * DevicePlatform.scaleFactor;
      this.mathPainter = new MathPainter((float)(fontSize * this.scale)) { LaTeX = text ?? "" };
      if (fgColor != null) this.mathPainter.TextColor = fgColor.Value;
      this.measure = this.mathPainter.Measure(float.PositiveInfinity);
      if (textAlignmentx is MathTextLayoutX.Resize rx)
        this.WidthRequest = Math.Max(rx._minimum, this.measure.Width + 2.0 * this.margin);
      if (textAlignmenty is MathTextLayoutY.Resize ry)
        this.HeightRequest = Math.Max(ry._minimum, this.measure.Height + 2.0 * this.margin);
      else if (textAlignmenty is MathTextLayoutY.Line)
        this.HeightRequest = this.measure.Height + 2.0 * this.margin;
      this.BackgroundColor = Xamarin.Forms.Color.Transparent;
    }

    /// <summary>
    /// Paints the formula into a surface of width × height pixels; the view's layout units are
    /// turned into pixels by the ratio of the surface width to the view width.
    /// </summary>
    internal void drawInSurface(SKSurface surface, float width, float height) {
      SKCanvas canvas = surface.Canvas;
      canvas.Clear(this.bgColor);
      float px = this.Width > 0.0 ? (float)(width / this.Width) : 1f;
      canvas.Save();
      canvas.Scale(px);
      float w = width / px, h = height / px, m = (float)this.margin;
      RectangleF b = this.measure;
      float x = this.horizontalLayout is MathTextLayoutX._Center ? (w - b.Width) / 2f - b.X : m - b.X;
      float y;
      if (this.verticalLayout is MathTextLayoutY.Line line)
        y = (float)(line._depthAsProportionOfViewHeight * h);
      else if (this.verticalLayout is MathTextLayoutY.Resize)
        y = m - b.Y;
      else
        y = (h - b.Height) / 2f - b.Y;
      this.mathPainter.Draw(canvas, x, y);
      if (this.isCrossedOut != null && this.isCrossedOut.Value) {
        using (var paint = new SKPaint { Color = this.mathPainter.TextColor, StrokeWidth = (float)(1.5 * DevicePlatform.scaleFactor), IsAntialias = true }) {
          float mid = y + b.Y + b.Height / 2f;
          canvas.DrawLine(x + b.X, mid, x + b.X + b.Width, mid, paint);
        }
      }
      canvas.Restore();
    }
  }
}
