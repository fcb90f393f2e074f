namespace OMN3
{
    /// <summary>
    /// What an edit of the selected waypoints changes: their icon or their style.
    /// </summary>
    public enum EditAction
    {
        Icon,
        Style
    }
}
