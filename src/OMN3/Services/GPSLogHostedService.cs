/*
 * Logs each non-null GPS fix at Information level through the injected logger. The message is
 * structured, with latitude, longitude, altitude and timestamp as named fields.
 */
using Microsoft.Extensions.Logging;
using TelreTra.DataObject;
using TelreTra.Interfaces;

namespace OMN3.Services
{
    /// <summary>
    /// Writes each GPS fix to the app's log.
    /// </summary>
    public class GPSLogHostedService : GPSLocationHostedService
    {
        private readonly ILogger<GPSLogHostedService> _logger;

        public GPSLogHostedService(IGPSConnectionService gpsConnectionService, ILogger<GPSLogHostedService> logger)
            : base(gpsConnectionService)
        {
            _logger = logger;
        }

        protected override void Record(GPSLocation location)
        {
            // Altitude is passed on unchanged here, while the file and realm recorders store 0 for
            // a missing one.
            _logger.LogInformation("GPS fix {Latitude} {Longitude} {Altitude} m at {Timestamp}",
                location.Latitude, location.Longitude, location.Altitude, location.Timestamp);
        }
    }
}
