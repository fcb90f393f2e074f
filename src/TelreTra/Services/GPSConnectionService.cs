/*
 * Reads device fixes through the geolocator plugin and stores each one in Realm as a
 * RealmGPSLocation, plus a RealmTrackpoint while a tracklog records and is not paused. Realm
 * change notifications then read the new rows back: one handler refreshes the current location,
 * the other appends track points to the GPX track segment. A System.Timers watchdog checks whether
 * the GPS service still runs and, when it does not, asks the user whether to restart it. The
 * static realm, the notification tokens and the one-slot semaphore are shared by these paths.
 */
using OMN3.Resources;
using System;
using System.Linq;
using System.Threading.Tasks;
using ALVATIA.Grids.GPs;
using ALVATIA.Map;
using OMN3.Const;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using TelreTra.DataObject;
using Realms;
using Xamarin.Essentials;
using System.Timers;
using Xamarin.Forms;
using System.Threading;
using TelreTra.Interfaces;
using TelreTra.Utils;

namespace TelreTra.Services
{
    public class GPSConnectionService : IGPSConnectionService
    {
        public event NotifyLocationChanged LocationChanged;
        public event NotifyTracklogStatusChanged RecordingTracklogStatusChanged;

        /// <summary>
        /// Opened and disposed by EmptyRealmDatabase, then reopened by ConnectToRealm and kept
        /// until DisconnectFromRealm disposes it.
        /// </summary>
        private static Realm _realm;
        private static readonly SemaphoreSlim _addTrackPoint;

        /// <summary>
        /// One slot only, so AddTrackPoint never appends to a segment while ResumeTracklogAsync
        /// swaps it or StopTracklogAsync closes the track.
        /// </summary>
        private static readonly SemaphoreSlim access = new SemaphoreSlim(1);

        /// <summary>
        /// Watchdog that runs TimerOnElapsed every interval.
        /// </summary>
        private readonly System.Timers.Timer _timer;
        private GPSLocation _location;
        /// <summary>
        /// Notification tokens; disposing them ends the matching handler's callbacks.
        /// </summary>
        private IDisposable _locations;
        private IDisposable _points;

#region Properties

        /// <summary>
        /// Built by AddTrackPoint when still null, otherwise set by LoadTracklogGpxAsync and
        /// StartTracklogAsync.
        /// </summary>
        public GPX TracklogGpx { get; set; }
        public Track TracklogTrk { get; set; }
        public trkseg TracklogTrkseg { get; set; }

        public bool GPSOn { get; private set; }
        public bool TracklogRecording { get; private set; }
        public bool TracklogPaused { get; set; }
#endregion

#region Constructors

        public GPSConnectionService()
        {
            // 300000 ms is five minutes, the longest interval UpdateSettings allows.
            _timer = new System.Timers.Timer(300000);

            _timer.Elapsed += TimerOnElapsed;
            _timer.AutoReset = true;
        }
#endregion

        public void UpdateSettings()
        {
            // The stored value is rounded and capped at 300000. For example, 120000.4 gives
            // 120000, and 600000 gives 300000.
            var timerTimeout = Math.Min(
                Math.Round(Preferences.Get(Settings.TracklogLength, 300000.0), 0),
                300000);
            // Stop disables the timer, so the earlier state is kept and put back. The countdown
            // then restarts with the new interval, and a stopped watchdog stays stopped.
            var watching = _timer.Enabled;

            _timer.Stop();

            _timer.Interval = timerTimeout;
            _timer.Enabled = watching;

            // For very long distances.
            _timer.AutoReset = true;
        }

        public GPSLocation Location
        {
            get { return _location; }
            // Besides storing the fix, the setter runs the watchdog check at once instead of
            // waiting for the next interval.
            set
            {
                _location = value;

                // Should only run onece the Trackpoint recording has been started... but it will likely still run once.
                TimerOnElapsed(null, null);
            }
        }

        /// <summary>
        /// Null until the first fix arrives and again after SetConnected.
        /// </summary>
        public DateTimeOffset? LastTimestamp => _location?.Timestamp;

        public double? Speed => _location?.Speed;

        public string GridSquare
        {
            get
            {
                if (_location == null)
                {
                    return null;
                }

                // The WGS84 point is passed by ref to a UTM converter on the WGS84 datum, and the
                // converted point's unit string is returned.
                IGP point = new GPGrid_WGS84 { Latitude = _location.Latitude, Longitude = _location.Longitude };
                return ((GPBase)new GPUTM(GPDatum.nWGS84).ConvertToGeneric(ref point)).ToStringUnit();
            }
        }

        /// <summary>
        /// Each read recalculates the track statistics; it is null when no track exists.
        /// </summary>
        public string DistanceFormatted => TracklogStats()?.DistanceFormatted;

        public string AscentFormatted => TracklogStats()?.AscentFormatted;

        /// <summary>
        /// The tracklog's track with its statistics worked out afresh; null when there is none.
        /// </summary>
        private Track TracklogStats()
        {
            TracklogTrk?.CalculateStats();
            return TracklogTrk;
        }

        /// <summary>
        /// Called by the timer on a thread-pool thread and by the Location setter with null
        /// arguments. Being async void, it logs every failure here because no caller can observe
        /// it.
        /// </summary>
        private async void TimerOnElapsed(object sender, ElapsedEventArgs e)
        {
            // Nothing to do while the GPS service runs; once it has stopped, it is either
            // stopped for good or, when the user wants it, started again.
            if (TracklogServiceRunning)
            {
                return;
            }

            try
            {
                // When no recording id is set, this check is skipped and the user is asked
                // directly.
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

                var dialogService = DependencyService.Get<IDialog>();
                var ans = await
                    dialogService.DisplayAlert("Alert!", AppResources.Tracklog_GPSServiceNotRunning);

                if (ans)
                {
                    // The intent type saved by SendTracklogServiceIntent is passed back, so the
                    // restarted service is saved with the same intent.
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
                TelreTra.Log.Error(f, "GPSService");
            }
        }

        /// <summary>
        /// The locations and track points are cleared before subscribing, so the handlers only see
        /// rows written from now on. A failed clear is logged and the connection still goes ahead.
        /// </summary>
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
            // Realm delivers the first callback with a null change set, and both handlers skip it.
            _locations = locations.SubscribeForNotifications(UpdateGPSPosition);

            var points = RealmHelper.Trackpoints();
            _points = points.SubscribeForNotifications(AddTrackPoint);
        }

        /// <summary>
        /// Only the row at the first inserted index is read; other rows inserted in the same change
        /// are passed over. The existing GPSLocation is updated in place, so anyone holding
        /// Location sees the new values.
        /// </summary>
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

            // A nonzero AltitudeCorrection setting asks APIHandler for the elevation. The fix's
            // own altitude is used when that call returns null.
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

            _location.Accuracy = realmLocation.Accuracy;
            _location.AltitudeAccuracy = realmLocation.AltitudeAccuracy;

            _location.Heading = realmLocation.Heading;
            _location.Speed = realmLocation.Speed;

            _location.Timestamp = realmLocation.Timestamp;

            // Publishes the fix to the map's shared location, with height 0 when there is no
            // altitude.
            ALVATIA.Location.Current.Location = new GPGrid_WGS84
            {
                Latitude = _location.Latitude, Longitude = _location.Longitude, Height = _location.Altitude ?? 0
            };

            LocationChanged?.Invoke();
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
                // New rows are taken from the end of the collection, and index 0 is never read
                // because it is treated as the start point already in the segment.
                var len = sender.Count;

                int addingRows;

                // Trace after StartTracklogAsync seeds one row: len 1 gives 0 rows. Then one fix
                // gives len 2 and min(1,1) = 1, so i = 1. Three fixes in one change give len 4 and
                // min(3,3) = 3, so i runs from 1 to 3.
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

                    // Lets points be recorded without StartTracklogAsync by building a GPX with
                    // one track holding one segment.
                    if (TracklogGpx == null)
                    {
                        TracklogGpx = new GPX();

                        TracklogTrk = new Track();
                        TracklogTrkseg = new trkseg();

                        TracklogTrk.trkseg = new DirtyCollection<trkseg>
                        {
                            TracklogTrkseg
                        };

                        TracklogGpx.Tracks = new DirtyCollection<Track>
                        {
                            TracklogTrk
                        };
                    }

                    // The waypoint is built against the segment's point collection. Fix accuracies
                    // are cast to decimal for hdop and vdop.
                    var gpxpt = new Waypoint(TracklogTrkseg.TrackPoints, new GPGrid_WGS84
                    {
                        Latitude = trackpoint.Latitude,
                        Longitude = trackpoint.Longitude,
                        Height = trackpoint.Altitude
                    })
                    {
                        time = trackpoint.Timestamp.UtcDateTime,

                        hdop = (decimal) trackpoint.Accuracy,
                        vdop = (decimal) trackpoint.AltitudeAccuracy
                    };

                    TracklogTrkseg.AddWaypoint(gpxpt);

                    i++;
                }

                // Fires once per change, even when no row was added.
                RecordingTracklogStatusChanged?.Invoke();
            }
            finally
            {
                access.Release();
            }
        }

        /// <summary>
        /// The tokens are disposed before the realm they were opened on.
        /// </summary>
        private void DisconnectFromRealm()
        {
            _locations?.Dispose();
            _points?.Dispose();

            _realm.Dispose();
        }

        /// <summary>
        /// Both types are removed in one write transaction. The realm is refreshed, then disposed,
        /// which leaves _realm referring to a disposed instance until ConnectToRealm reopens it.
        /// </summary>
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

        /// <summary>
        /// Read from RealmHelper on every access, not cached.
        /// </summary>
        private bool TracklogServiceRunning => RealmHelper.GPSServiceRunning();

        private void StartTracklogService(bool value, string intent)
        {
            SendTracklogServiceIntent(value, intent);
        }

        /// <summary>
        /// True saves the intent, connects and starts the watchdog; false disconnects and stops it.
        /// Errors are logged, not thrown, so a failed connect leaves the timer as it was.
        /// </summary>
        private void SendTracklogServiceIntent(bool value, string intent)
        {
            try
            {
                if (value)
                {
                    RealmHelper.SaveTracklogIntent(intent);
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
            var tabService = DependencyService.Get<ITab>();
            tabService.RecordingTrackId = 0;

            SendTracklogServiceIntent(false, null);
        }

        /// <summary>
        /// Connects to the GPS device and keeps its fixes in the realm; GPSOn stays false when no
        /// device is connected.
        /// </summary>
        public async Task StartGPSAsync()
        {
            // Returns at once when already on or when geolocation is unavailable. Calling it twice
            // therefore neither subscribes twice nor restarts the service.
            if (GPSOn || !CrossGeolocator.Current.IsGeolocationAvailable)
            {
                return;
            }

            // The service and the handler are set up before listening begins, so the first fix is
            // stored. Listening asks for fixes at least one second apart with no minimum distance.
            StartTracklogService(true, nameof(StartGPSAsync));
            CrossGeolocator.Current.PositionChanged += OnPositionChanged;
            GPSOn = await CrossGeolocator.Current.StartListeningAsync(TimeSpan.FromSeconds(1), 0);
        }

        public async Task StopGPSAsync()
        {
            if (!GPSOn)
            {
                return;
            }

            // The tracklog is stopped first so its last points go into the track before the
            // handler is removed and the service disconnected.
            if (TracklogRecording)
            {
                await StopTracklogAsync();
            }

            CrossGeolocator.Current.PositionChanged -= OnPositionChanged;
            await CrossGeolocator.Current.StopListeningAsync();
            SendTracklogServiceIntent(false, null);
            GPSOn = false;
        }

        /// <summary>
        /// Stores a fix of the device in the realm, and while the tracklog records, a track point too.
        /// </summary>
        private void OnPositionChanged(object sender, PositionEventArgs e)
        {
            var position = e.Position;

            using (var realm = RealmHelper.ForCurrentThread())
            {
                realm.Write(() =>
                {
                    realm.Add(new RealmGPSLocation
                    {
                        Latitude = position.Latitude, Longitude = position.Longitude,
                        Altitude = position.Altitude, Timestamp = position.Timestamp,
                        Speed = position.Speed, Heading = position.Heading
                    });

                    if (TracklogRecording && !TracklogPaused)
                    {
                        realm.Add(new RealmTrackpoint
                        {
                            Latitude = position.Latitude, Longitude = position.Longitude,
                            Altitude = position.Altitude, Timestamp = position.Timestamp
                        });
                    }
                });
            }
        }

        /// <summary>
        /// Takes the open GPX for the tracklog: the selected one, else the first; a new GPX when none
        /// is open.
        /// </summary>
        public Task LoadTracklogGpxAsync()
        {
            TracklogGpx = GPXManager.GPXS.FirstOrDefault(x => x.IsSelected)
                ?? GPXManager.GPXS.FirstOrDefault()
                ?? new GPX().InitAfterAssignment();

            // Completes synchronously.
            return Task.CompletedTask;
        }

        /// <summary>
        /// Starts a new track in the open GPX at the current position. The realm's track points start
        /// afresh with that position, which AddTrackPoint leaves out as the segment has it already.
        /// </summary>
        public async Task StartTracklogAsync()
        {
            await LoadTracklogGpxAsync();

            // StartTrack leaves the new track last, with a first point at index 0 that seeds the
            // realm below.
            TracklogGpx.StartTrack();
            TracklogGpx.InitAfterAssignment();
            TracklogTrk = TracklogGpx.Tracks.Last();
            TracklogTrkseg = TracklogTrk.trkseg.Last();

            var start = TracklogTrkseg.TrackPoints[0];
            using (var realm = RealmHelper.ForCurrentThread())
            {
                // The old track points are cleared and the start point is added in one write, so
                // AddTrackPoint sees a count of 1 and adds nothing.
                realm.Write(() =>
                {
                    realm.RemoveAll<RealmTrackpoint>();
                    realm.Add(new RealmTrackpoint
                    {
                        Latitude = start.lat, Longitude = start.lon,
                        Altitude = (double) start.ele, Timestamp = start.time
                    });
                });
            }

            TracklogPaused = false;
            // Recording is switched on only after the seed is written, so no fix is stored ahead
            // of the start point.
            TracklogRecording = true;
            RecordingTracklogStatusChanged?.Invoke();
        }

        public Task PauseTracklogAsync()
        {
            // Only stops OnPositionChanged from writing track points; the new segment is made by
            // ResumeTracklogAsync.
            TracklogPaused = true;
            return Task.CompletedTask;
        }

        /// <summary>
        /// Carries on in a new segment of the track from the current position, so the way gone
        /// while paused is a gap in the tracklog.
        /// </summary>
        public async Task ResumeTracklogAsync()
        {
            await access.WaitAsync();

            try
            {
                // Done under the semaphore, so a point in progress goes to the old segment before
                // the swap. TracklogTrk must already be set.
                TracklogGpx.ContinueTrack();
                TracklogTrkseg = TracklogTrk.trkseg.Last();
            }
            finally
            {
                access.Release();
            }

            // Unpaused only after the swap, so new fixes land in the new segment.
            TracklogPaused = false;
        }

        /// <summary>
        /// Ends the track once the points on their way are in, and saves the GPX.
        /// </summary>
        public async Task StopTracklogAsync()
        {
            // Flags are cleared first so no new track points are written. Waiting on the semaphore
            // then lets a point in progress finish before StopTrack.
            TracklogRecording = false;
            TracklogPaused = false;

            await access.WaitAsync();

            try
            {
                TracklogGpx.StopTrack();
            }
            finally
            {
                access.Release();
            }

            RecordingTracklogStatusChanged?.Invoke();
        }

        /// <summary>
        /// Forgets the last fix, so the position shows as just after connecting until the next one.
        /// </summary>
        public void SetConnected()
        {
            _location = null;
            // Listeners reading Location now get null.
            LocationChanged?.Invoke();
        }

        public Task OnDestroyAsync()
        {
            // A full stop that also ends any recording tracklog.
            return StopGPSAsync();
        }

        /// <summary>
        /// In the background the GPS service keeps running only for the tracklog or when the
        /// Location setting asks for it.
        /// </summary>
        public async Task OnPauseAsync()
        {
            // GPSOn stays true and the handler stays attached, so RestartIfNeededAsync can resume
            // listening on return.
            if (GPSOn && !TracklogRecording && !Preferences.Get(Settings.Location, false))
            {
                await CrossGeolocator.Current.StopListeningAsync();
                SendTracklogServiceIntent(false, null);
            }
        }

        public Task OnResumeAsync()
        {
            return RestartIfNeededAsync();
        }

        /// <summary>
        /// Starts the GPS service again when the GPS is on but the service has stopped.
        /// </summary>
        public async Task RestartIfNeededAsync()
        {
            if (GPSOn && !TracklogServiceRunning)
            {
                // Only listening is restarted, because the handler from StartGPSAsync is still
                // attached and GPSOn is unchanged.
                StartTracklogService(true, RealmHelper.TracklogIntent()._type_);
                await CrossGeolocator.Current.StartListeningAsync(TimeSpan.FromSeconds(1), 0);
            }
        }
    }
}
