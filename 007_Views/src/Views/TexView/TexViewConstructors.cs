using System;
using FSUtils;
using Gjallarhorn;
using Mathematics.SymbolicAlgebra.Substitution;
using Microsoft.FSharp.Core;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using ViewModel.Typesetting;
using Xamarin.Forms;
using Style = ViewModel.Typesetting.Style;
using static Views.XamarinHelpers;

namespace Views.TexView
{
  public partial class TexView
  {
    /// <summary>
    /// A canvas that typesets the paragraph across its width (centred or not) at the given font
    /// size, default 16 units; its height follows the typeset text. With shrinkToFit the text is
    /// made smaller until it fits the width. Footnotes open when tapped.
    /// </summary>
    public TexView(Paragraph para, bool center, [OptionalArgument] FSharpOption<float> fontSize, [OptionalArgument] FSharpOption<bool> shrinkToFit)
    {
      this.cd = new SimpleCD();
      this.skv = new SKCanvasView();
      SKCanvasView canvas = this.skv;
      float size = fontSize != null ? fontSize.Value : 16f * DevicePlatform.scaleFactorF;
      bool shrink = shrinkToFit != null && shrinkToFit.Value;
      this.vm = new ParagraphRendererVM(para, DevicePlatform.skiaTypefaces.Value, size, center,
        FuncConvert.FromAction(() => Device.BeginInvokeOnMainThread(canvas.InvalidateSurface)));
      this.cd.Add(this.vm);
      EventHandler<SKPaintSurfaceEventArgs> paint = (sender, e) =>
      {
        e.Surface.Canvas.Clear();
        float width = e.Info.Width;
        if (shrink) this.vm.ShrinkToFit(width);
        this.vm.Render(e.Surface.Canvas, width);
        // Pixels to layout units: the surface is the view's size times the pixel density.
        double perPixel = canvas.Width > 0.0 && e.Info.Width > 0 ? canvas.Width / e.Info.Width : 1.0;
        double h = Math.Ceiling(this.vm.Height * perPixel);
        if (h > 0.0 && Math.Abs(canvas.HeightRequest - h) > 0.5) canvas.HeightRequest = h;
      };
      canvas.PaintSurface += paint;
      this.cd.Add(System.Reactive.Disposables.Disposable.Create(() => canvas.PaintSurface -= paint));
      canvas.HeightRequest = size * 1.5;
      this.addTouchHandlerIfNeeded();
    }

    /// <summary>The same for TeX text.</summary>
    public TexView(string tex, bool center, [OptionalArgument] FSharpOption<float> fontSize, [OptionalArgument] FSharpOption<bool> shrinkToFit)
      : this(Paragraph.FromTex(tex, null, null), center, fontSize, shrinkToFit)
    {
    }
  }

  /// <summary>A title line of TeX at the given (unscaled) size and style, shrunk to fit its width.</summary>
  [Serializable]
  public class TexTitleV : TexView
  {
    public TexTitleV(float fontSize, string tex, Style style)
      : base(Paragraph.FromTex(tex, FSharpOption<Style>.Some(style), null), false, FSharpOption<float>.Some(fontSize * DevicePlatform.scaleFactorF), FSharpOption<bool>.Some(true))
    {
    }
  }

  public partial class UpdatingTexView
  {
    /// <summary>
    /// The formula term typeset with the current values of its variables, typeset again whenever
    /// they change; in the given colour, italic for a caption, with a margin of uniformMargin
    /// units.
    /// </summary>
    public UpdatingTexView(EduTypes.FormulaTerm ft, ISignal<Substitutions> substitutions, double uniformMargin, bool center, System.Drawing.Color color, bool isCaption)
    {
      this.uniformMargin = uniformMargin;
      this.cd = new SimpleCD();
      FSharpOption<Style> style = FSharpOption<Style>.Some(isCaption ? Style.Italic : Style.Normal);
      FSharpOption<System.Drawing.Color> colour = FSharpOption<System.Drawing.Color>.Some(color);
      Func<Substitutions, Paragraph> paragraph = subs => Paragraph.FromHyperTex(ft.ReplaceAndGetHyperTeXDefault(subs), style, colour);
      this.tv = new TexView(paragraph(substitutions.Value), center, null, null);
      this.cd.Add(this.tv);
      this.tv.skv.Margin = new Thickness(uniformMargin * DevicePlatform.scaleFactor);
      TexView view = this.tv;
      this.cd.Add(bindUi(FuncConvert.FromAction<Substitutions>(subs => view.Para = paragraph(subs)), substitutions));
    }
  }
}

namespace Views.TexViews
{
  internal partial class TexInColouredBoxFrame
  {
    /// <summary>TeX in the given colour on a frame of the background colour.</summary>
    internal TexInColouredBoxFrame(string tex, System.Drawing.Color texColor, System.Drawing.Color backgroundColor, FSharpOption<bool> center)
    {
      this.TexControl = new TexView.TexView(Paragraph.FromTex(tex, null, FSharpOption<System.Drawing.Color>.Some(texColor)), center != null && center.Value, null, null);
      this.BackgroundColor = Color.FromRgba(backgroundColor.R, backgroundColor.G, backgroundColor.B, backgroundColor.A);
      this.BorderColor = Color.FromRgba(texColor.R, texColor.G, texColor.B, texColor.A);
      this.CornerRadius = (float)(5.0 * DevicePlatform.scaleFactor);
      this.Padding = new Thickness(10.0 * DevicePlatform.scaleFactor);
      this.Margin = new Thickness(5.0 * DevicePlatform.scaleFactor);
      this.HasShadow = false;
      this.Content = this.TexControl.skv;
    }
  }

  internal partial class ColouredIconedBoxView
  {
    /// <summary>
    /// The content under a title in a box framed in the colour, with the icon in a round badge of
    /// the same colour over the box's top left corner.
    /// </summary>
    internal ColouredIconedBoxView(View content, string title, Color color, string icon)
    {
      this.Disposables = new SimpleCD();
      double badge = 36.0 * DevicePlatform.scaleFactor;
      var titleL = new BasicViewsAndStyling.Labels.StandardSizedBold { Text = title, TextColor = color };
      var inner = new StackLayout();
      AddChildren(inner, new View[] { titleL, content });
      var frame = new Frame
      {
        BorderColor = color, BackgroundColor = Color.White, HasShadow = false,
        CornerRadius = (float)(5.0 * DevicePlatform.scaleFactor),
        Padding = new Thickness(badge * 0.75, 10.0 * DevicePlatform.scaleFactor, 10.0 * DevicePlatform.scaleFactor, 10.0 * DevicePlatform.scaleFactor),
        Content = inner
      };
      var iconL = new Label
      {
        Text = icon, FontFamily = DevicePlatform.SymbolFont, FontSize = badge * 0.5, TextColor = Color.White,
        BackgroundColor = color, HorizontalTextAlignment = TextAlignment.Center, VerticalTextAlignment = TextAlignment.Center
      };
      var badgeFrame = new Frame { Content = iconL, BackgroundColor = color, CornerRadius = (float)(badge / 2.0), Padding = new Thickness(0.0), HasShadow = false };
      AbsoluteLayout.SetLayoutBounds(frame, new Rectangle(badge / 2.0, badge / 2.0, 1.0, AbsoluteLayout.AutoSize));
      AbsoluteLayout.SetLayoutFlags(frame, AbsoluteLayoutFlags.WidthProportional);
      AbsoluteLayout.SetLayoutBounds(badgeFrame, new Rectangle(0.0, 0.0, badge, badge));
      this.Children.Add(frame);
      this.Children.Add(badgeFrame);
      this.Padding = new Thickness(0.0, 0.0, badge / 2.0, 0.0);
      this.Margin = new Thickness(0.0, 5.0 * DevicePlatform.scaleFactor);
    }
  }

  internal partial class TexIconedBoxView
  {
    /// <summary>TeX text in a coloured, iconed box under its title.</summary>
    internal TexIconedBoxView(string tex, string title, Color color, string icon, FSharpOption<System.Drawing.Color> texColor)
    {
      this.Disposables = new SimpleCD();
      var tv = new TexView.TexView(Paragraph.FromTex(tex, null, texColor), false, null, null);
      this.Disposables.Add(tv);
      this.ColouredIcon = new ColouredIconedBoxView(tv.skv, title, color, icon);
      this.Disposables.Add(this.ColouredIcon);
    }
  }

  /// <summary>A tip: TeX text in the tip box.</summary>
  [Serializable]
  internal class TipView : TexIconedBoxView
  {
    internal TipView(string tex)
      : base(tex, "Tip", BasicViewsAndStyling.Palette.Blue, "\uE84B", null)
    {
    }
  }
}
