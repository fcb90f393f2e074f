using System;
using System.IO;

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
    }
}
