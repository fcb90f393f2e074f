namespace OMN3.UI
{
    /// <summary>
    /// What a colour chosen in the colour picker is for; each has its own selected event.
    /// </summary>
    public enum ColorFor
    {
        Foreground,
        Background,
        Border,
        PolygonFill
    }
}
