using System;
using System.IO;
using Xamarin.Essentials;

namespace OMN3
{
    /// <summary>
    /// The app's data folder, where its config file is kept.
    /// </summary>
    public static class ApplicationSettingsDir
    {
        /// <summary>
        /// The path of the config file of that name in the app's data folder.
        /// </summary>
        public static string FullConfigJson(string appsettings)
        {
            return Path.Combine(FileSystem.AppDataDirectory, appsettings);
        }

        /// <summary>
        /// True when files can be written to the folder and read back.
        /// </summary>
        public static bool AccessLevel(string directory)
        {
            try
            {
                Directory.CreateDirectory(directory);
                string probe = Path.Combine(directory, ".accesslevel");
                File.WriteAllText(probe, "OMN3");
                bool readBack = File.ReadAllText(probe) == "OMN3";
                File.Delete(probe);
                return readBack;
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                return false;
            }
        }
    }
}
