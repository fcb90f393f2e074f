namespace OMN3.UI
{
    /// <summary>
    /// Which icon of the route being edited the icon manager chooses; None when none.
    /// </summary>
    public enum RouteEditingIconOption
    {
        None
    }
}
