/*
 * Base for hosted services that react to GPS fixes. StartAsync subscribes to the connection
 * service's LocationChanged event and StopAsync unsubscribes. On each event the base reads the
 * service's current Location and passes it to the subclass's Record only when it is not null, so
 * Record never receives a null fix.
 */
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Hosting;
using TelreTra.DataObject;
using TelreTra.Interfaces;

namespace OMN3.Services
{
    /// <summary>
    /// A service that, while running, takes each fix the GPS reports.
    /// </summary>
    public abstract class GPSLocationHostedService : IHostedService
    {
        protected readonly IGPSConnectionService _gpsConnectionService;

        protected GPSLocationHostedService(IGPSConnectionService gpsConnectionService)
        {
            _gpsConnectionService = gpsConnectionService;
        }

        public Task StartAsync(CancellationToken cancellationToken)
        {
            _gpsConnectionService.LocationChanged += OnLocationChanged;
            return Task.CompletedTask;
        }

        public Task StopAsync(CancellationToken cancellationToken)
        {
            _gpsConnectionService.LocationChanged -= OnLocationChanged;
            return Task.CompletedTask;
        }

        /// <summary>
        /// The event carries no data, so the fix is read back from the connection service when the
        /// event fires.
        /// </summary>
        private void OnLocationChanged()
        {
            var location = _gpsConnectionService.Location;
            if (location != null)
            {
                Record(location);
            }
        }

        protected abstract void Record(GPSLocation location);
    }
}
