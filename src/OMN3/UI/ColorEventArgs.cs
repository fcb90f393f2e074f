using System;

namespace OMN3.UI
{
    /// <summary>
    /// The colour chosen in the colour picker.
    /// </summary>
    public class ColorEventArgs : EventArgs
    {
        public ColorEventArgs(Symbol aFromColor)
        {
            FromColor = aFromColor;
        }

        public Symbol FromColor { get; }
    }
}
