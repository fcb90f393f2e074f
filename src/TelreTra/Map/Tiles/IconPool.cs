using System;
using System.IO;
using System.Threading.Tasks;
using SkiaSharp;

namespace TelreTra.Map.Tiles
{
    /// <summary>
    /// The app's icon images, kept in the Icons folder beside the program.
    /// </summary>
    public static class IconPool
    {
        public static string getIconPath(string aIconName)
        {
            return Path.Combine(AppContext.BaseDirectory, "Icons", aIconName);
        }

        /// <summary>
        /// The whole image of the named icon, read from its PNG in the Icons folder; null when
        /// there is none.
        /// </summary>
        public static Task<SKBitmap> GetCompleteImage(string aIconName)
        {
            return Task.Run(() => SKBitmap.Decode(getIconPath(aIconName + ".png")));
        }
    }
}
