namespace ALVATIA.Util
{
    public static class GlobalSettings
    {
        /// <summary>
        /// The deepest level of detail of the map tiles; map points are kept at this level.
        /// </summary>
        public static int MaxLevelOfDetail { get; set; } = 21;
    }
}
