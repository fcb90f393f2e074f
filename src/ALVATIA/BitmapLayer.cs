namespace ALVATIA
{
    /// <summary>
    /// Flags of the bitmap layers a style is drawn on.
    /// </summary>
    public static class BitmapLayer
    {
        public const long Msl = 1;
        public const long Quadrant = 2;
        public const long Cib = 4;
    }
}
