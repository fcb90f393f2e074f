namespace TelreTra.DataObject
{
    /// <summary>
    /// The platform a session ran on.
    /// </summary>
    public enum SessionObjectPlatform
    {
        macOS,
        iOS,
        Android
    }
}
