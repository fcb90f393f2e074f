using OMN3.UI;

namespace OMN3.Utils
{
    /// <summary>
    /// State the pages share: which colour the colour picker was opened for, and the colours
    /// chosen for drawing waypoints.
    /// </summary>
    public static class ViewUtils
    {
        /// <summary>
        /// The setting the colour picker was last opened for, e.g. "Selected" or "Edit".
        /// </summary>
        public static string colorLaunch;

        /// <summary>
        /// Set while a page has the colour picker open.
        /// </summary>
        public static bool IsColorPickerLaunch;

        public static Symbol DrawingSymbolColor;

        public static Symbol DrawingSymbolBackgroundColor;
    }
}
