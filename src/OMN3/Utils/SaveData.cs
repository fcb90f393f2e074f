using System;
using Xamarin.Forms;

namespace OMN3.Utils
{
    /// <summary>
    /// Where the app may save its own files on the platform it runs on.
    /// </summary>
    public class SaveData
    {
        private static readonly string[] _platforms = { Device.iOS, Device.Android, Device.UWP, Device.WPF, Device.GTK, Device.macOS };

        public static SaveData Instance { get; } = new SaveData();

        /// <summary>
        /// The platform's number: 0 iOS, 1 Android, 2 UWP, 3 WPF, 4 GTK, 5 macOS; -1 for another.
        /// </summary>
        public int GetPlatformId()
        {
            return Array.IndexOf(_platforms, Device.RuntimePlatform);
        }

        public string GetSavePath()
        {
            return Xamarin.Essentials.FileSystem.AppDataDirectory;
        }
    }
}
