namespace OMN3.ThemeResources
{
    /// <summary>
    /// Called after a theme has been applied.
    /// </summary>
    public delegate void ThemeChangedDelegate();
}
