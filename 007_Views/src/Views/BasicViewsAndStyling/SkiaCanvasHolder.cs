/*
 * Holds a SkiaSharp Forms canvas view plus a SimpleCD; disposing the holder through IDisposable
 * disposes that SimpleCD.
 */
using FSUtils;
using SkiaSharp.Views.Forms;
using System;

namespace Views.BasicViewsAndStyling
{
    public partial class SkiaCanvasHolder : IDisposable
    {
        internal SimpleCD CancelDisposable;
        internal SKCanvasView CanvasView;

        void IDisposable.Dispose()
        {
            CancelDisposable.Dispose();
        }
    }

}
