using Xamarin.Essentials;

namespace OMN3.Services
{
    /// <summary>
    /// The folders the services keep their files in.
    /// </summary>
    public class ServicesConstants
    {
        /// <summary>
        /// The app's data folder.
        /// </summary>
        public static string WorkingDirectory => FileSystem.AppDataDirectory;

        public static string CacheDirectory => FileSystem.CacheDirectory;
    }
}
