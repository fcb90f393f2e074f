namespace OMN3.Common
{
    public static class Common
    {
        /// <summary>
        /// The maps a print can be made of.
        /// </summary>
        public enum MapType
        {
            Google
        }

        public const string OMNYellowColor = "#FFCC00";
    }
}
