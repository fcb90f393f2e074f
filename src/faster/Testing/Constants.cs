using Xamarin.Essentials;
using Settings = OMN3.Const.Settings;

namespace faster.Testing
{
    /// <summary>
    /// The blob storage accounts, shared and user data: their names and keys are settings, empty
    /// when there are none.
    /// </summary>
    public static class Constants
    {
        public static string Account => Preferences.Get(Settings.StorageAccount, "");

        public static string Key => Preferences.Get(Settings.StorageKey, "");

        public static string UserDataAccount => Preferences.Get(Settings.UserDataStorageAccount, "");

        public static string UserDataKey => Preferences.Get(Settings.UserDataStorageKey, "");

        public const string BlockBlob = "BlockBlob";

        public const string NewLine = "\n";

        /// <summary>
        /// The folder of the user's data files.
        /// </summary>
        public static string DocumentsFolderPath => FileSystem.AppDataDirectory;
    }
}
