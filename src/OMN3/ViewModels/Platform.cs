using System.IO;
using OMN3.Util;
using Xamarin.Essentials;

namespace OMN3.ViewModels
{
    /// <summary>
    /// Where this machine keeps the app's data, and the signed-in user.
    /// </summary>
    public static class Platform
    {
        public static string GetUserDataDirectory() => FileSystem.AppDataDirectory;

        public static string GetLocalApplicationData() => FileSystem.AppDataDirectory;

        public static string UserEmail() => StaticSettings.Email;

        /// <summary>
        /// The user's synced files folder; the Omnivore folder of the user data when none is set.
        /// </summary>
        public static string UserFilesDirectory() =>
            string.IsNullOrEmpty(StaticSettings.UsersSyncFolder_GPX)
                ? Path.Combine(GetUserDataDirectory(), "Omnivore")
                : StaticSettings.UsersSyncFolder_GPX;

        public static string ExternalMapsMetaDataFilename => StaticSettings.MapDataPath;

        public static string ExternalMapsDataFilename => StaticSettings.MapDataPath;
    }
}
