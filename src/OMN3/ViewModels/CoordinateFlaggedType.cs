using System;

namespace OMN3.ViewModels
{
    /// <summary>
    /// How a position is shown: which systems, and how a grid reference is written.
    /// </summary>
    [Flags]
    public enum CoordinateFlaggedType
    {
        Grid = 1,
        Utm = 2,
        Wgs84 = 4,
        NoSpaces = 8,
        AddLetterPair = 16
    }
}
