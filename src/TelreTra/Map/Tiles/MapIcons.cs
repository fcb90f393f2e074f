using SkiaSharp;

namespace TelreTra.Map.Tiles
{
    public static class MapIcons
    {
        /// <summary>
        /// The image of a marker icon, read from its PNG in the icons folder; null when there is none.
        /// </summary>
        public static SKBitmap GetMarkerIcon(string aIconName)
        {
            return SKBitmap.Decode(IconPool.getIconPath(aIconName + ".png"));
        }
    }
}
