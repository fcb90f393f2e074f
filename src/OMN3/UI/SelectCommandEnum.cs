namespace OMN3.UI
{
    /// <summary>
    /// What choosing an icon in the icon manager is for; None when it only manages the icons.
    /// </summary>
    public enum SelectCommandEnum
    {
        None,

        /// <summary>
        /// The icon chosen goes to the selected waypoints.
        /// </summary>
        Waypoints,

        /// <summary>
        /// The icon chosen goes back to the one who opened the manager, e.g. a default icon of the
        /// settings.
        /// </summary>
        Return
    }
}
