using OMN3.Ext;
using System;
using System.Linq;
using ALVATIA.Map;
using OMN3.Helpers;
using OMN3.Const;
using TelreTra.DataObject;
using Realms;
using Xamarin.Essentials;
using System.Timers;
using Xamarin.Forms;
using System.Threading;
using TelreTra.Interfaces;

namespace TelreTra.Services
{
    public class GPSConnectionService : IGPSConnectionService
    {
        public event NotifyLocationChanged LocationChanged;
        public event NotifyTracklogStatusChanged RecordingTracklogStatusChanged;

        private static Realm _realm;
        private static readonly SemaphoreSlim _addTrackPoint;

        private static readonly SemaphoreSlim access = new SemaphoreSlim(1);

        private readonly System.Timers.Timer _timer;
        private GPSLocation _location;
        private IDisposable _locations;
        private IDisposable _points;

#region Properties

        public GPX TracklogGpx { private get; set; }
        public Track TracklogTrk { private get; set; }
        public trkseg TracklogTrkseg { private get; set; }

        public bool GPSOn { get; private set; }
        public bool TracklogRecording { get; private set; }
        public bool TracklogPaused { private get; set; }
#endregion

#region Constructors

        public GPSConnectionService()
        {
            _timer = new System.Timers.Timer(300000);

            _timer.Elapsed += TimerOnElapsed;
            _timer.AutoReset = true;
        }
#endregion

        public void UpdateSettings()
        {
            var timerTimeout = Math.Min(
                Math.Round(Preferences.Get(Settings.TracklogLength, 300000.0), 0),
                300000);

            _timer.Stop();

            _timer.Interval = timerTimeout;

            // For very long distances.
            _timer.AutoReset = true;
        }

        public GPSLocation Location
        {
            set
            {
                _location = value;

                // Should only run onece the Trackpoint recording has been started... but it will likely still run once.
                TimerOnElapsed(null, null);
            }
        }

        private async void TimerOnElapsed(object sender, ElapsedEventArgs e)
        {
            // Performs a check on the database... I guess just to see if the 
            // database is still updating. This should only be run once 
            // GPSService running.
            if (!TracklogServiceRunning)
            {
                return;
            }

            try
            {
                if (RealmHelper.RecordingTracklogId() != 0)
                {
                    // Only stop the service if neither the location or tracklog measurements has been enabled.
                    var locationOn = Preferences.Get(Settings.Location, false);
                    if (!TracklogRecording && !locationOn)
                    {
                        StopGPSService();
                        return;
                    }
                }

                var iOSDialogService = DependencyService.Get<IDialog>();
                var ans = await
                    iOSDialogService.DisplayAlert("Alert!", AppResources.Tracklog_GPSServiceNotRunning);

                if (ans)
                {
                    var intent = RealmHelper.TracklogIntent();
                    StartTracklogService(true, intent._type_);
                }
                else
                {
                    // User declines in resetting the service. That means we remove the recordingTrackId.
                    StopGPSService();
                }
            }
            catch (Exception f)
            {
                OMN3Core.Log.Error(f, "GPSService");
            }
        }

        private void ConnectToRealm()
        {
            try
            {
                EmptyRealmDatabase();
            }
            catch (Exception e)
            {
                Log.Error(e, "GPSConnectionService");
            }

            _realm = RealmHelper.ForCurrentThread();

            var locations = RealmHelper.Locations();
            _locations = locations.SubscribeForNotifications(UpdateGPSPosition);

            var points = RealmHelper.Trackpoints();
            _points = points.SubscribeForNotifications(AddTrackPoint);
        }

        private async void UpdateGPSPosition(IRealmCollection<RealmGPSLocation> sender, ChangeSet changes,
            Exception error)
        {
            // Ignore deletions and modifications (only observes new insertions).
            if (changes == null || changes.InsertedIndices.Length == 0)
            {
                return;
            }

            var realmLocation = sender[changes.InsertedIndices[0]];

            if (_location == null)
            {
                _location = new GPSLocation();
            }

            if (Preferences.Get(Settings.AltitudeCorrection, 0) == 0)
            {
                _location.Altitude = realmLocation.Altitude;
            }
            else
            {
                var api = new APIHandler();
                var ele = await api.CalculateAltitude(realmLocation.Latitude, realmLocation.Longitude);

                _location.Altitude = ele ?? realmLocation.Altitude;
            }

            _location.Latitude = realmLocation.Latitude;
            _location.Longitude = realmLocation.Longitude;

            _location.HorizontalAccuracy = realmLocation.HorizontalAccuracy;
            _location.VerticalAccuracy = realmLocation.VerticalAccuracy;

            _location.Heading = realmLocation.Heading;
            _location.HeadingAccuracy = realmLocation.HeadingAccuracy;

            _location.Timestamp = realmLocation.Timestamp;

            LocationChanged?.Invoke(_location);
        }

        private async void AddTrackPoint(IRealmCollection<RealmTrackpoint> sender, ChangeSet changes, Exception error)
        {
            if (changes == null)
            {
                return;
            }

            await access.WaitAsync();

            try
            {
                var len = sender.Count;

                int addingRows;

                if (len == 1)
                {
                    addingRows = 0;
                }
                else
                {
                    addingRows = Math.Min(changes.InsertedIndices.Length, len - 1);
                }

                var i = len - addingRows;

                while (i < len)
                {
                    var trackpoint = sender[i];

                    if (TracklogGpx == null)
                    {
                        TracklogGpx = new GPX();

                        TracklogTrk = new Track();
                        TracklogTrkseg = new trkseg();
                    }

                    var gpxpt = new gpxtrkpt
                    {
                        lat = (decimal) trackpoint.Latitude,
                        lon = (decimal) trackpoint.Longitude,
                        ele = (decimal) trackpoint.Altitude,

                        time = trackpoint.Timestamp,
                        timeSpecified = true,

                        HDOP = new gpxtrkptHDOP
                        {
                            Value = (decimal) trackpoint.HorizontalAccuracy
                        },
                        VDOP = new gpxtrkptVDOP
                        {
                            Value = (decimal) trackpoint.VerticalAccuracy
                        },

                        course = trackpoint.Heading,
                        courseSpecified = true
                    };

                    TracklogTrkseg.trkpt.Add(gpxpt);

                    i++;
                }

                TracklogTrk.trkseg = new[]
                {
                    TracklogTrkseg
                };

                TracklogGpx.trk = new[]
                {
                    TracklogTrk
                };

                RecordingTracklogStatusChanged?.Invoke(true, TracklogGpx);
            }
            finally
            {
                access.Release();
            }
        }

        private void DisconnectFromRealm()
        {
            _locations?.Dispose();
            _points?.Dispose();

            _realm.Dispose();
        }

        private static void EmptyRealmDatabase()
        {
            _realm = RealmHelper.ForCurrentThread();

            _realm.Write(() =>
            {
                _realm.RemoveAll<RealmGPSLocation>();
                _realm.RemoveAll<RealmTrackpoint>();
            });

            _realm.Refresh();
            _realm.Dispose();
        }

        private bool TracklogServiceRunning => RealmHelper.GPSServiceRunning();

        private void StartTracklogService(bool value, string intent)
        {
            SendTracklogServiceIntent(value, intent);
        }

        private void SendTracklogServiceIntent(bool value, string intent)
        {
            try
            {
                if (value)
                {
                    ConnectToRealm();
                    _timer.Start();
                }
                else
                {
                    DisconnectFromRealm();
                    _timer.Stop();
                }
            }
            catch (Exception e)
            {
                Log.Error(e, "GPSConnectionService");
            }
        }

        private void StopGPSService()
        {
            // Sets the recordingTrackId to 0; the Timer will stop when 
            // the recordingTrackId is equal to 0.
            var iOSTabService = DependencyService.Get<ITab>();
            iOSTabService.RecordingTrackId = 0;

            SendTracklogServiceIntent(false, null);
        }
    }
}
