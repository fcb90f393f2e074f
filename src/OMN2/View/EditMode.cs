namespace OMN2.View
{
    /// <summary>
    /// How the user may change the data; 0 is ordinary editing.
    /// </summary>
    public enum EditMode
    {
        /// <summary>
        /// Read-only: nothing is changed or synced online.
        /// </summary>
        CEAndroidReadOnly = 1
    }
}
