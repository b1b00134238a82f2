/*
 * Draws an SVG picture on a SkiaSharp canvas view, and builds the selectable check and radio
 * boxes. SvgDrawing.Parse reads the markup once into a view box and a list of paths, each with its
 * fill, stroke and stroke width. The SkiaCanvasHolder constructor keeps that drawing, sizes the
 * view's height from its aspect ratio, and repaints it through Draw on every PaintSurface. Parsing
 * never throws on bad input: empty or malformed markup gives a drawing with zero size and no
 * shapes, which paints as a cleared canvas.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using FSUtils;
using Microsoft.FSharp.Core;
using SkiaSharp;
using SkiaSharp.Views.Forms;
using Xamarin.Forms;

namespace Views.BasicViewsAndStyling
{
  public partial class SkiaCanvasHolder
  {
    /// <summary>
    /// A canvas that draws the SVG text: its paths, rectangles and circles, scaled from the view
    /// box to the canvas. A given colour paints every shape; otherwise each keeps its own fill.
    /// </summary>
    public SkiaCanvasHolder(string svg, FSharpOption<System.Drawing.Color> color)
    {
      this.CancelDisposable = new SimpleCD();
      this.CanvasView = new SKCanvasView();
      // Parsed once here, so every later paint reuses the same paths.
      SvgDrawing drawing = SvgDrawing.Parse(svg);
      // A drawing with no usable size gets no height handler, so the view keeps whatever height it
      // is given.
      if (drawing.Width > 0f && drawing.Height > 0f)
      {
        // Width follows the request; the height keeps the picture's aspect ratio.
        this.CanvasView.SizeChanged += (sender, e) =>
        {
          // Skips the zero width seen before layout. Example: a width of 300 with a 24 by 12 view
          // box requests a height of 300 * 12 / 24 = 150.
          if (this.CanvasView.Width > 0.0)
            this.CanvasView.HeightRequest = this.CanvasView.Width * drawing.Height / drawing.Width;
        };
      }
      // Converts the optional override colour, alpha included; null leaves each shape its own
      // colours.
      SKColor? over = color != null
        ? new SKColor(color.Value.R, color.Value.G, color.Value.B, color.Value.A)
        : null;
      EventHandler<SKPaintSurfaceEventArgs> paint = (sender, e) => drawing.Draw(e.Surface.Canvas, e.Info.Width, e.Info.Height, over);
      this.CanvasView.PaintSurface += paint;
      // Disposing CancelDisposable unhooks the paint handler.
      this.CancelDisposable.Add(System.Reactive.Disposables.Disposable.Create(() => this.CanvasView.PaintSurface -= paint));
    }
  }

  /// <summary>The shapes of an SVG document, read once.</summary>
  internal sealed class SvgDrawing
  {
    internal float X, Y, Width, Height;
    /// <summary>
    /// Shapes in document order; in a tuple, fill or stroke is null when that part is not drawn.
    /// </summary>
    internal (SKPath path, SKColor? fill, SKColor? stroke, float strokeWidth)[] Shapes =
      new (SKPath, SKColor?, SKColor?, float)[0];

    internal static SvgDrawing Parse(string svg)
    {
      SvgDrawing d = new SvgDrawing();
      if (string.IsNullOrWhiteSpace(svg)) return d;
      XElement root;
      try { root = XElement.Parse(svg); }
      catch (System.Xml.XmlException) { return d; }
      // A view box takes precedence, and the width and height attributes are read only when it is
      // absent. A view box without exactly four numbers leaves the size at zero.
      string vb = (string)root.Attribute("viewBox");
      if (vb != null)
      {
        float[] v = vb.Split(new[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries).Select(Num).ToArray();
        if (v.Length == 4) { d.X = v[0]; d.Y = v[1]; d.Width = v[2]; d.Height = v[3]; }
      }
      else
      {
        d.Width = Num((string)root.Attribute("width"));
        d.Height = Num((string)root.Attribute("height"));
      }
      // Every element at any depth is examined, but only path, rect and circle are kept. They are
      // matched by local name, so elements in the SVG namespace still match.
      d.Shapes = root.DescendantsAndSelf().Select(el =>
      {
        SKPath p = null;
        switch (el.Name.LocalName)
        {
          case "path":
            p = SKPath.ParseSvgPathData((string)el.Attribute("d") ?? "");
            break;
          case "rect":
            p = new SKPath();
            p.AddRect(SKRect.Create(Num((string)el.Attribute("x")), Num((string)el.Attribute("y")), Num((string)el.Attribute("width")), Num((string)el.Attribute("height"))));
            break;
          case "circle":
            p = new SKPath();
            p.AddCircle(Num((string)el.Attribute("cx")), Num((string)el.Attribute("cy")), Num((string)el.Attribute("r")));
            break;
        }
        // Any other element becomes the default tuple, and the Where below drops it by its null
        // path.
        if (p == null) return default;
        // A missing or unreadable fill paints black, and a missing stroke draws nothing; "none"
        // turns either one off.
        SKColor? fill = Paint((string)el.Attribute("fill"), SKColors.Black);
        SKColor? stroke = Paint((string)el.Attribute("stroke"), null);
        // The stroke width is 1 when the attribute is absent.
        float sw = el.Attribute("stroke-width") != null ? Num((string)el.Attribute("stroke-width")) : 1f;
        return (p, fill, stroke, sw);
      }).Where(s => s.Item1 != null).ToArray();
      return d;
    }

    private static float Num(string s)
    {
      if (string.IsNullOrEmpty(s)) return 0f;
      // Keeps only the leading number characters, so units are dropped: "12.5px" gives 12.5. A
      // string that starts with anything else, such as a space or a plus sign, gives 0, as does
      // any text TryParse rejects.
      string t = new string(s.TakeWhile(c => char.IsDigit(c) || c == '.' || c == '-' || c == 'e' || c == 'E').ToArray());
      float.TryParse(t, NumberStyles.Float, CultureInfo.InvariantCulture, out float f);
      return f;
    }

    private static SKColor? Paint(string s, SKColor? dflt)
    {
      if (s == null) return dflt;
      if (s == "none") return null;
      // A colour that cannot be parsed falls back to the default.
      return SKColor.TryParse(s, out SKColor c) ? c : dflt;
    }

    internal void Draw(SKCanvas canvas, int width, int height, SKColor? over)
    {
      canvas.Clear();
      // A drawing with no size is only cleared.
      if (this.Width <= 0f || this.Height <= 0f) return;
      // One uniform scale fits the whole view box inside the canvas. Example: a 200 by 100 canvas
      // and a 24 by 24 view box give min(8.33, 4.17) = 4.17, so the picture fills the height and
      // sits at the left.
      float s = Math.Min(width / this.Width, height / this.Height);
      canvas.Save();
      canvas.Scale(s);
      // Because it comes after Scale, the translation is in view box units and moves the view box
      // origin to the canvas corner.
      canvas.Translate(-this.X, -this.Y);
      foreach (var shape in this.Shapes)
      {
        if (shape.fill != null)
        {
          // The fill is drawn before the stroke so the outline lies on top; the override colour
          // replaces both.
          using (SKPaint p = new SKPaint { IsAntialias = true, Style = SKPaintStyle.Fill, Color = over ?? shape.fill.Value })
            canvas.DrawPath(shape.path, p);
        }
        if (shape.stroke != null)
        {
          using (SKPaint p = new SKPaint { IsAntialias = true, Style = SKPaintStyle.Stroke, StrokeWidth = shape.strokeWidth, Color = over ?? shape.stroke.Value })
            canvas.DrawPath(shape.path, p);
        }
      }
      // Restores the transform so it does not build up over repeated paints.
      canvas.Restore();
    }
  }

  public partial class SelectableBoxV
  {
    /// <summary>
    /// A box of the given kind drawn in the selected or the unselected colour; a tap fires Clicked
    /// when enabled. Large boxes are 30 units, the others 22.
    /// </summary>
    public SelectableBoxV(SelectionBoxType boxType, System.Drawing.Color selectedColor, System.Drawing.Color unselColor, bool large, bool selected, bool isEnabled)
    {
      this.disposables = new SimpleCD();
      this.container = new ContentView();
      this.tapRecognizer = new TapGestureRecognizer();
      this.selectedColor = selectedColor;
      this.unselColor = unselColor;
      // The side length in device units: 30 or 22 times the platform scale factor.
      this.size = (large ? 30.0 : 22.0) * DevicePlatform.scaleFactor;
      this.isEnabled = isEnabled;
      this.selected = selected;
      // Any box type other than RadioButton gets the box pictures.
      if (boxType == SelectionBoxType.RadioButton)
      {
        this.selSvg = Svg.Radio.Checked;
        this.unselSvg = Svg.Radio.Unchecked;
      }
      else
      {
        this.selSvg = Svg.Box.Checked;
        this.unselSvg = Svg.Box.Unchecked;
      }
      this.Content = this.container;
      // Runs last, after the colours, size, flags, pictures and Content are all set.
      this.setIcon();
    }
  }
}
