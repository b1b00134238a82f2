// Stand-in for CSharpMath.SkiaSharp.SkiaCanvas: an SKCanvas handed to the editor for drawing its caret.
using SkiaSharp;

namespace CSharpMath.SkiaSharp
{
    public class SkiaCanvas
    {
        public SkiaCanvas(SKCanvas canvas, bool antiAlias)
        {
            Canvas = canvas;
            AntiAlias = antiAlias;
        }

        public SKCanvas Canvas { get; }
        public bool AntiAlias { get; }
    }
}
