// Part of the CSharpMath stand-in: measuring and drawing a line of plain text with SkiaSharp (the stand-in's "typesetting").
using System;
using System.Drawing;
using SkiaSharp;

namespace CSharpMath.SkiaSharp
{
    internal static class PlainText
    {
        internal static SKFont Font(float size) => new SKFont(SKTypeface.Default, size);

        /// <summary>Advance width of the first length characters of text.</summary>
        internal static float Width(string text, int length, float size)
        {
            if (string.IsNullOrEmpty(text) || length <= 0) return 0f;
            using (var font = Font(size))
                return font.MeasureText(text.Substring(0, Math.Min(length, text.Length)));
        }

        /// <summary>
        /// Bounds of the ink relative to the start of the baseline (Top is negative above it); the
        /// width is the advance width. Empty text measures as an empty rectangle.
        /// </summary>
        internal static RectangleF InkBounds(string text, float size)
        {
            if (string.IsNullOrEmpty(text)) return RectangleF.Empty;
            using (var font = Font(size))
            {
                float advance = font.MeasureText(text, out SKRect ink);
                return new RectangleF(0f, ink.Top, advance, ink.Height);
            }
        }

        /// <summary>
        /// The line box: the advance width across, the font's ascent to descent down, so that an
        /// empty line still has a height.
        /// </summary>
        internal static RectangleF LineBounds(string text, float size)
        {
            using (var font = Font(size))
            {
                var m = font.Metrics;
                float advance = string.IsNullOrEmpty(text) ? 0f : font.MeasureText(text);
                return new RectangleF(0f, m.Ascent, advance, m.Descent - m.Ascent);
            }
        }

        internal static void Draw(SKCanvas canvas, string text, float x, float y, float size, SKColor color)
        {
            if (string.IsNullOrEmpty(text)) return;
            using (var font = Font(size))
            using (var paint = new SKPaint { Color = color, IsAntialias = true })
                canvas.DrawText(text, x, y, font, paint);
        }
    }
}
