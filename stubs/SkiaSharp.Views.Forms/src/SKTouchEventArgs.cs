// Stand-in for SkiaSharp.Views.Forms touch input: SKTouchEventArgs and the SKTouchAction kinds.
using System;
using SkiaSharp;

namespace SkiaSharp.Views.Forms
{
    public enum SKTouchAction
    {
        Entered,
        Pressed,
        Moved,
        Released,
        Cancelled,
        Exited,
    }

    public class SKTouchEventArgs : EventArgs
    {
        public SKTouchEventArgs(long id, SKTouchAction type, SKPoint location, bool inContact)
        {
            ActionType = type;
            Location = location;
        }

        public SKTouchAction ActionType { get; }
        /// <summary>Position in the view's canvas coordinates.</summary>
        public SKPoint Location { get; }
        /// <summary>Set by a handler that has dealt with the touch.</summary>
        public bool Handled { get; set; }
    }
}
