namespace OMN3.Map
{
    /// <summary>
    /// The colours offered for drawing a waypoint or a line; a menu item's Tag holds one.
    /// </summary>
    public enum PenColor
    {
        Black,
        Red,
        Orange,
        Yellow,
        Green,
        Blue,
        Purple,
        White
    }
}
