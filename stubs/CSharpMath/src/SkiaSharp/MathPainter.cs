// Stand-in for CSharpMath.SkiaSharp.MathPainter: holds LaTeX, a font size and a colour, and draws the LaTeX as plain text.
using System.Drawing;
using CSharpMath.Rendering.FrontEnd;
using CSharpMath.Structures;
using SkiaSharp;

namespace CSharpMath.SkiaSharp
{
    /// <summary>
    /// No typesetting: the LaTeX source is drawn as one line of text. Coordinates are those of
    /// the start of the baseline; Measure gives the text's bounds relative to that point.
    /// </summary>
    public class MathPainter
    {
        public MathPainter(float fontSize = 20f) { FontSize = fontSize; }

        public string LaTeX { get; set; } = "";
        public float FontSize { get; set; }
        public SKColor TextColor { get; set; } = SKColors.Black;

        /// <summary>The text's bounds; it is one line, so the available width does not change them.</summary>
        public RectangleF Measure(float textPainterCanvasWidth) => PlainText.InkBounds(LaTeX, FontSize);

        /// <summary>Draws with the start of the baseline at (x, y).</summary>
        public void Draw(SKCanvas canvas, float x, float y) =>
            PlainText.Draw(canvas, LaTeX, x, y, FontSize, TextColor);

        /// <summary>
        /// Draws an editor's display in the canvas' clip area less the padding, placed by the
        /// alignment and moved by the offsets, in the painter's colour at the display's own font
        /// size. The place drawn at is kept in display.Position for the caret.
        /// </summary>
        public static void DrawDisplay(MathPainter painter, MathDisplay display, SKCanvas canvas,
            TextAlignment alignment, Thickness padding, float offsetX, float offsetY)
        {
            var clip = canvas.LocalClipBounds;
            var area = new SKRect(clip.Left + padding.Left, clip.Top + padding.Top, clip.Right - padding.Right, clip.Bottom - padding.Bottom);
            var b = display.Bounds;
            float x = (alignment & TextAlignment.Left) != 0 ? area.Left
                : (alignment & TextAlignment.Right) != 0 ? area.Right - b.Width
                : area.MidX - b.Width / 2f;
            float y = (alignment & TextAlignment.Top) != 0 ? area.Top - b.Top
                : (alignment & TextAlignment.Bottom) != 0 ? area.Bottom - b.Bottom
                : area.MidY - (b.Top + b.Bottom) / 2f;
            display.Position = new PointF(x + offsetX, y + offsetY);
            PlainText.Draw(canvas, display.Text, display.Position.X, display.Position.Y, display.FontSize, painter.TextColor);
        }
    }
}
