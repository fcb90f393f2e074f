using System.IO;

namespace OMN3Example.Services.Utils
{
    public static class AppDir
    {
        /// <summary>
        /// The tiles folder the app keeps under a data folder when no other is set.
        /// </summary>
        public static string Default(string aDataFolder)
        {
            return Path.Combine(aDataFolder, "Tiles");
        }
    }
}
