namespace OMN3.Services
{
    /// <summary>
    /// The kind of an icon action.
    /// </summary>
    public enum ActionType
    {
        None
    }
}
