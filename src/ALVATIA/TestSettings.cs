/*
 * Starting values for waypoint style extensions: one settable bitmap-layer setting and fixed
 * colour strings read directly by other code.
 */
namespace ALVATIA
{
    /// <summary>
    /// The colours (ARGB, in hexadecimal) and bitmap layers a waypoint style extension starts with.
    /// </summary>
    public static class TestSettings
    {
        /// <summary>
        /// Settable at run time, unlike the constants, so later readers see a changed value.
        /// </summary>
        public static long BitmapLayers { get; set; } = BitmapLayer.Msl;

        /// <summary>
        /// Constants are compiled into callers, so changing one needs its users rebuilt.
        /// </summary>
        public const string WpDefaultBox = "FFFFFFFF";
        public const string WpDefaultBorder = "CB3535C0";
        public const string WpDefaultBlink = "FFFFFF00";
        public const string WpDefaultPoly = "800000FF";
        public const string fillColor = "400000FF";
        public const string WpHighlight = "FFFF0000";
        public const string lineColor = "FF0000FF";
        public const string polyColor = "800000FF";
        public const string polyOutColor = "FF000080";
        public const string WpDefaultRemote = "FF808080";
        public const string lineHiliteColor = "FFFF0000";
        public const string fillHiliteColor = "40FF0000";
        public const string WptPolyText = "FF000000";
        public const string WptPolyTextHighlight = "FFFF0000";
    }
}
