// Stand-in for the touch event data of SkiaSharp.Views.Forms' views (SkiaSharp.Views.Forms).
using System;

namespace SkiaSharp.Views.Forms
{
    public enum SKTouchAction
    {
        Pressed,
        Moved,
        Released
    }

    public class SKTouchEventArgs : EventArgs
    {
        public SKTouchEventArgs(SKTouchAction actionType, SKPoint location)
        {
            ActionType = actionType;
            Location = location;
        }

        public SKTouchAction ActionType { get; }

        /// <summary>
        /// Where the touch is, in the view's pixels.
        /// </summary>
        public SKPoint Location { get; }

        /// <summary>
        /// Set by a handler that takes the touch, to be told of the touch's later moves.
        /// </summary>
        public bool Handled { get; set; }
    }
}
