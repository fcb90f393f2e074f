using System;

namespace OMN3.ViewModels
{
    /// <summary>
    /// Which of the hover colours are used.
    /// </summary>
    [Flags]
    public enum AppDataColorType
    {
        PrimaryColour = 1,
        SecondaryColour = 2
    }
}
