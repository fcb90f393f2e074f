using System.IO;
using OMN3.Const;
using Xamarin.Essentials;

namespace OMN3.Services.HostedServices.Satellite
{
    /// <summary>
    /// A Garmin handheld mounted as a folder, at the mount point the setting names.
    /// </summary>
    public static class EtrexMode
    {
        public class EtrexImportExport
        {
            private static string MountPoint => Preferences.Get(Settings.HandheldMountPoint, "");

            /// <summary>
            /// Whether a handheld is mounted there: a Garmin folder with its device description.
            /// </summary>
            public bool ConnectedEtrexDevice()
            {
                return !string.IsNullOrEmpty(MountPoint) && File.Exists(Path.Combine(MountPoint, "Garmin", "GarminDevice.xml"));
            }

            /// <summary>
            /// Takes the handheld's GPX files into the app's Handheld folder.
            /// </summary>
            public void SetValuesFromETRexDevice()
            {
                var source = Path.Combine(MountPoint, "Garmin", "GPX");
                if (!Directory.Exists(source))
                    return;
                var target = Directory.CreateDirectory(Path.Combine(App.appDir, "Handheld")).FullName;
                foreach (var file in Directory.GetFiles(source, "*.gpx"))
                    File.Copy(file, Path.Combine(target, Path.GetFileName(file)), true);
            }
        }
    }
}
