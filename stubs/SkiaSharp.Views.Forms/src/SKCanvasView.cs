// Stand-in for SkiaSharp.Views.Forms.SKCanvasView: a Xamarin.Forms view that paints through PaintSurface onto a SkiaSharp raster surface.
using System;
using SkiaSharp;
using Xamarin.Forms;

namespace SkiaSharp.Views.Forms
{
    /// <summary>
    /// What the platform side calls on a canvas view: deliver a touch, or paint a given surface.
    /// </summary>
    public interface ISKCanvasViewController : IViewController
    {
        void OnPaintSurface(SKPaintSurfaceEventArgs e);
        void OnTouch(SKTouchEventArgs e);
    }

    public class SKCanvasView : View, ISKCanvasViewController
    {
        /// <summary>Surface size used while the view has no laid-out or requested size.</summary>
        internal const int MinimumSurfaceSize = 1;

        public event EventHandler<SKPaintSurfaceEventArgs> PaintSurface;
        public event EventHandler<SKTouchEventArgs> Touch;

        public bool EnableTouchEvents { get; set; }

        /// <summary>The pixel size of the surface last painted.</summary>
        public SKSize CanvasSize { get; private set; }

        /// <summary>
        /// Paints now: makes a raster surface of the view's size (laid-out size, else the requested
        /// size, else the minimum), raises PaintSurface on it through OnPaintSurface, then releases it.
        /// </summary>
        public void InvalidateSurface()
        {
            int width = SurfaceExtent(Width, WidthRequest);
            int height = SurfaceExtent(Height, HeightRequest);
            var info = new SKImageInfo(width, height, SKImageInfo.PlatformColorType, SKAlphaType.Premul);
            using (var surface = SKSurface.Create(info))
            {
                CanvasSize = new SKSize(width, height);
                OnPaintSurface(new SKPaintSurfaceEventArgs(surface, info));
                surface.Canvas.Flush();
            }
        }

        static int SurfaceExtent(double laidOut, double requested)
        {
            double size = laidOut > 0 ? laidOut : requested;
            return Math.Max(MinimumSurfaceSize, (int)Math.Ceiling(size > 0 ? size : 0));
        }

        protected virtual void OnPaintSurface(SKPaintSurfaceEventArgs e)
        {
            PaintSurface?.Invoke(this, e);
        }

        /// <summary>Touches reach Touch handlers only while EnableTouchEvents is set.</summary>
        protected virtual void OnTouch(SKTouchEventArgs e)
        {
            if (EnableTouchEvents)
                Touch?.Invoke(this, e);
        }

        void ISKCanvasViewController.OnPaintSurface(SKPaintSurfaceEventArgs e) => OnPaintSurface(e);
        void ISKCanvasViewController.OnTouch(SKTouchEventArgs e) => OnTouch(e);
    }
}
