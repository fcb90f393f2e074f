/*
 * Keeps a single shared view model that turns the GPS service's current readings into display
 * strings. The properties are computed on each read. Refreshes happen by raising notices for all
 * of them on a timer tick, on each location change and on each change of recording status. A
 * recording status change also sets the timer interval from the application state. Compass events
 * update the heading directly, outside the timer.
 */
using System.Timers;

using TelreTra.Interfaces;
using OMN3.Resources;
using OMN3.Extensions;
using OMN3.Services;
using Xamarin.Forms;
using Xamarin.Essentials;

using OMN2Core.GPX.GPX11;
namespace OMN3.ViewModels
{
    public class StatsViewModel : BaseViewModel
    {
        static StatsViewModel _statsViewModel;

        /// <summary>
        /// Each of the 9 entries matches the name of one property below.
        /// </summary>
        public string[] StatsItems { get; } = new[] { "Grid_Location", "Speed", "Accuracy", "Altitude",  "Direction", "Vertical_Accuracy", "Distance", "Time", "Ascent" };

        IGPSConnectionService _gpsConnectionService;
        private readonly Timer _timer;
        private string distance;

        /// <summary>
        /// The first read builds the instance and later reads return the same one; the constructor
        /// is private, so this is the only way to get it.
        /// </summary>
        public static StatsViewModel SharedVM => _statsViewModel ?? (_statsViewModel = new StatsViewModel());

        private StatsViewModel()
        {
            _gpsConnectionService = App.GPSConnectionService;
            // A System.Timers.Timer raises Elapsed on a thread-pool thread, so tick notices come
            // from there and not from the main thread.
            _timer = new Timer(1000);
            _timer.Enabled = true;
            _timer.Start();
            _timer.Elapsed += OnTimedEvent;

            _gpsConnectionService.LocationChanged += OnMyLocationChanged;
            _gpsConnectionService.RecordingTracklogStatusChanged += UpdateUI;
            // Each compass event goes through the CompassDirection setter, which raises the
            // heading and its formatted text at once.
            CoreDeviceServices.CompassChanged += (sender, e) => CompassDirection = CoreDeviceServices.Rotation;
            CoreDeviceServices.StartCompass();
        }
        public void UpdateUI()
        {
            // Refreshes immediately, then sets the interval from whole seconds; for example, 5
            // becomes 5000 ms. States other than read and record leave the interval unchanged.
            OnTimedEvent(this, null);

            switch (SharedDefinitions.ApplicationState)
            {
                case AppStates.read:
                    _timer.Interval = App.Config.IntervalReadModeSeconds * 1000;
                    break;
                case AppStates.record:
                    _timer.Interval = App.Config.IntervalRecordModeSeconds * 1000;
                    break;
            }
        }

        private void OnMyLocationChanged()
        {
            OnTimedEvent(this, null);
        }

        /// <summary>
        /// Called directly with null event arguments, which this method never reads.
        /// </summary>
        private void OnTimedEvent(object sender, ElapsedEventArgs e)
        {
            OnPropertyChanged(nameof(Accuracy));
            OnPropertyChanged(nameof(Altitude));
            OnPropertyChanged(nameof(CompassDirection));
            OnPropertyChanged(nameof(CompassDirectionFormatted));
            OnPropertyChanged(nameof(Distance));
            OnPropertyChanged(nameof(Grid_Location));
            OnPropertyChanged(nameof(Speed));
            OnPropertyChanged(nameof(Direction));
            OnPropertyChanged(nameof(Time));
            OnPropertyChanged(nameof(Vertical_Accuracy));
            OnPropertyChanged(nameof(Ascent));
        }

        public string Accuracy
        {
            get
            {
                var gpsLocation = _gpsConnectionService?.Location;
                return gpsLocation is null ? null : $"{gpsLocation.Accuracy} m";
            }
        }

        public string Altitude
        {
            get
            {
                var gpsLocation = _gpsConnectionService?.Location;
                return gpsLocation is null ? null : $"{gpsLocation.Altitude} m";
            }
        }

        public string Direction => _gpsConnectionService?.Location?.DirectionCardinalString;

        public double CompassDirection
        {
            get => _compassDirection;
            set
            {
                _compassDirection = value;
                OnPropertyChanged(nameof(CompassDirection));
                OnPropertyChanged(nameof(CompassDirectionFormatted));
            }
        }

        /// <summary>
        /// "N2" gives two decimals with group separators; for example, 123.456 becomes "123.46°".
        /// </summary>
        public string CompassDirectionFormatted => $"{_compassDirection.ToString("N2")}\u00b0";

        private double _compassDirection;

        public string Distance => _gpsConnectionService?.DistanceFormatted;

        public string Ascent => _gpsConnectionService?.AscentFormatted;

        public string Grid_Location => _gpsConnectionService?.GridSquare;

        /// <summary>
        /// A missing or non-positive speed shows "0.0" without a unit; any other speed is converted
        /// with ToKPH and given the " KPH" suffix.
        /// </summary>
        public string Speed => _gpsConnectionService?.Speed is null || _gpsConnectionService.Speed <=0.0 ? "0.0" : _gpsConnectionService?.Speed.ToKPH().ToString() + " KPH";
        public string Time
        {
            get
            {
                // The UTC time is printed with the current culture's default DateTime format after
                // the "UTC: " prefix.
                return App.GPSConnectionService.LastTimestamp is null ? null : $"UTC: {App.GPSConnectionService.LastTimestamp.Value.UtcDateTime}";
            }
        }

        public string Vertical_Accuracy
        {
            get
            {
                var gpsLocation = _gpsConnectionService?.Location;
                return gpsLocation is null ? null : $"{gpsLocation.AltitudeAccuracy} m";
            }
        }


    }
}
