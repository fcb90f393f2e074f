using System.Globalization;
using System.IO;
using TelreTra.DataObject;
using TelreTra.Interfaces;

namespace OMN3.Services
{
    /// <summary>
    /// Adds each GPS fix to gps-log.txt in the working directory, one a line: latitude, longitude,
    /// altitude and time, as the GPS device's file has them.
    /// </summary>
    public class GPSFileRecordingLogHostedService : GPSLocationHostedService
    {
        public GPSFileRecordingLogHostedService(IGPSConnectionService gpsConnectionService)
            : base(gpsConnectionService)
        {
        }

        private static string FilePath => Path.Combine(ServicesConstants.WorkingDirectory, "gps-log.txt");

        protected override void Record(GPSLocation location)
        {
            File.AppendAllText(FilePath, string.Format(CultureInfo.InvariantCulture, "{0} {1} {2} {3:O}\n",
                location.Latitude, location.Longitude, location.Altitude ?? 0, location.Timestamp));
        }
    }
}
