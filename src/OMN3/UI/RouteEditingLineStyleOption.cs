namespace OMN3.UI
{
    /// <summary>
    /// Which line style of the route being edited the style list chooses; None when none.
    /// </summary>
    public enum RouteEditingLineStyleOption
    {
        None
    }
}
