namespace TelreTra
{
    public static class SkHelpers
    {
        /// <summary>
        /// The size of text written on an image of that width: a fortieth of it.
        /// </summary>
        public static float SetTextSize(float aWidth)
        {
            return aWidth / 40;
        }
    }
}
