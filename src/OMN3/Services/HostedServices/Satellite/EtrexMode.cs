using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using OMN3.Const;
using Globals = OMN3.ViewModels.Globals;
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

            private static string DeviceFile => Path.Combine(MountPoint, "Garmin", "GarminDevice.xml");

            /// <summary>
            /// Whether a handheld is mounted there: a Garmin folder with its device description.
            /// </summary>
            public bool ConnectedEtrexDevice()
            {
                return !string.IsNullOrEmpty(MountPoint) && File.Exists(DeviceFile);
            }

            /// <summary>
            /// Takes the handheld's GPX files, from the folder its device description gives for
            /// them (Garmin/GPX when it gives none), into a folder of the GPX manager named after
            /// the handheld's model.
            /// </summary>
            public void SetValuesFromETRexDevice()
            {
                var device = XDocument.Load(DeviceFile).Descendants().ToList();
                var name = device.FirstOrDefault(x => x.Name.LocalName == "Description")?.Value ?? "Handheld";
                var folder = device.Where(x => x.Name.LocalName == "File" && x.Descendants().Any(y =>
                        y.Name.LocalName == "FileExtension" && y.Value.Equals("GPX", StringComparison.OrdinalIgnoreCase)))
                    .SelectMany(x => x.Descendants()).FirstOrDefault(x => x.Name.LocalName == "Path")?.Value ?? "Garmin/GPX";
                var source = Path.Combine(MountPoint, folder);
                if (!Directory.Exists(source))
                    return;
                var target = Directory.CreateDirectory(Path.Combine(App.appDir, Globals.DirIdentifier, name)).FullName;
                foreach (var file in Directory.GetFiles(source, "*.gpx", new EnumerationOptions { MatchCasing = MatchCasing.CaseInsensitive }))
                    File.Copy(file, Path.Combine(target, Path.GetFileName(file)), true);
            }
        }
    }
}
