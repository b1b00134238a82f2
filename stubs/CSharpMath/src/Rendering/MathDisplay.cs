// Part of the CSharpMath stand-in: the editor's display, i.e. its LaTeX as one plain text line with the caret positions in it.
using System.Collections.Generic;
using System.Drawing;
using CSharpMath.Atom;
using CSharpMath.Editor;
using CSharpMath.SkiaSharp;

namespace CSharpMath.Rendering.FrontEnd
{
    public sealed class MathDisplay
    {
        readonly List<LaTeXParser.CaretStop> stops;

        internal MathDisplay(string text, List<LaTeXParser.CaretStop> stops, float fontSize)
        {
            Text = text;
            this.stops = stops;
            FontSize = fontSize;
        }

        public string Text { get; }
        public float FontSize { get; }

        /// <summary>Start of the baseline on the canvas, set where the display was last drawn.</summary>
        public PointF Position { get; set; }

        /// <summary>The line box relative to Position.</summary>
        public RectangleF Bounds => PlainText.LineBounds(Text, FontSize);

        /// <summary>Horizontal distance from Position to the caret at index, or null if index is no caret position here.</summary>
        internal float? CaretX(MathListIndex index)
        {
            foreach (var stop in stops)
                if (stop.Index.Equals(index)) return PlainText.Width(Text, stop.Offset, FontSize);
            return null;
        }

        /// <summary>The caret position drawn nearest to x (canvas coordinates); the first one on a tie.</summary>
        internal MathListIndex NearestCaret(float x)
        {
            MathListIndex best = null;
            float bestDistance = float.PositiveInfinity;
            foreach (var stop in stops)
            {
                float d = System.Math.Abs(Position.X + PlainText.Width(Text, stop.Offset, FontSize) - x);
                if (d < bestDistance) { bestDistance = d; best = stop.Index; }
            }
            return best;
        }
    }
}
