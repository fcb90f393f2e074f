namespace OMN2.Enums
{
    /// <summary>
    /// The map symbols the app draws itself; a point with any other symbol keeps its own.
    /// </summary>
    public enum MapSymbols
    {
        Unknown
    }
}
