/*
 * Wraps the GPS connection service taken from the app's service provider and turns its location
 * and tracklog state into bindable properties. The constructor subscribes to two service events,
 * and their handlers raise change notifications so bound views read values again. Status,
 * IconName, TracklogStatus and TracklogMenuItems are worked out on each read rather than stored.
 * Status grades the latest location through checks in a fixed order, and IconName maps that grade
 * to an image. The strings that TracklogMenuItems offers are passed back to TracklogAsync, which
 * acts on them; a start connects the GPS first through ConnectAsync.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using TelreTra.Interfaces;
using TelreTra.Models;
using Polly;
using Plugin.Geolocator.Abstractions;
using OMN3.Resources;
using Xamarin.Forms;

using OMN2Core.GPX.GPX11;
namespace OMN3.ViewModels
{
    public class GeolocationViewModel : BaseViewModel
    {
        private IGPSConnectionService _gpsConnectionService;
        private bool _centred;

        public GeolocationViewModel()
        {
            _gpsConnectionService = App.serviceProvider.GetService<IGPSConnectionService>();

            _gpsConnectionService.RecordingTracklogStatusChanged += GpsConnectionServiceOnRecordingTracklogStatusChanged;
            _gpsConnectionService.LocationChanged += LocationUpdated;
        }

        public void GpsConnectionServiceOnRecordingTracklogStatusChanged()
        {
            NotifyPropertyChanged(nameof(TracklogStatus));
        }

        /// <summary>
        /// Whether the map follows the GPS position.
        /// </summary>
        public bool Centred
        {
            get => _centred;
            set { SetProperty(ref _centred, value); }
        }

        /// <summary>
        /// Connects the GPS unless it is on; says so when no device answers.
        /// </summary>
        public async Task<bool> ConnectAsync()
        {
            // GPSOn is checked again after StartGPSAsync because starting can leave it off, and
            // the alert is shown only then. The result is the service's state after the attempt,
            // so TracklogAsync skips starting the tracklog when it is false.
            if (!_gpsConnectionService.GPSOn)
            {
                await _gpsConnectionService.StartGPSAsync();
                if (!_gpsConnectionService.GPSOn)
                    await App.AlertAsync(AppResources.GPS_NoDevice);
            }
            return _gpsConnectionService.GPSOn;
        }

        /// <summary>
        /// Does what the item of the tracklog menu says; a start connects the GPS first.
        /// </summary>
        public async Task TracklogAsync(string aItem)
        {
            // The cases compare exact strings, so the item must be one of the four constants, as
            // TracklogMenuItems supplies them. Any other string does nothing.
            switch (aItem)
            {
                case TracklogStart:
                    if (await ConnectAsync())
                        await _gpsConnectionService.StartTracklogAsync();
                    break;
                case TracklogStop:
                    await _gpsConnectionService.StopTracklogAsync();
                    break;
                case TracklogPause:
                    await _gpsConnectionService.PauseTracklogAsync();
                    break;
                case TracklogResume:
                    await _gpsConnectionService.ResumeTracklogAsync();
                    break;
            }
        }
        
        bool AccurateLocation => Status == GeolocationStatus.Accurate;
        GeolocationStatus Status
        {
            get
            { 
                // The null check below must come first: SignalDelayed reads Location.Timestamp
                // without a check of its own, so it is safe to reach only after this test.
                var currentPosition = _gpsConnectionService.Location;

                if (currentPosition == null)
                    return GeolocationStatus.NoSignal;

                if (currentPosition.Timestamp == default)
                    return GeolocationStatus.NoTimestamp;

                // NoData is returned only when every one of these readings is missing (zero, or
                // no altitude); any single value lets the check pass.
                if (currentPosition.Latitude == 0
                    && !currentPosition.Altitude.HasValue
                    && currentPosition.AltitudeAccuracy == 0
                    && currentPosition.Longitude == 0
                    && currentPosition.Speed == 0
                    && currentPosition.Accuracy == 0
                )
                    return GeolocationStatus.NoData;

                // For example, a fix stamped 90 seconds ago is Delayed, even if its accuracy is
                // good.
                if (SignalDelayed)
                    return GeolocationStatus.Delayed;

                // Accuracy 9.9 counts as accurate and 10 as low. A missing Accuracy is 0, so it
                // counts as accurate.
                if (currentPosition.Accuracy >= 10)
                    return GeolocationStatus.SignalLow;

                return GeolocationStatus.Accurate;
            }
        }

        public TracklogStatus TracklogStatus => _gpsConnectionService.TracklogRecording
            ? TracklogStatus.OnRecording
            : TracklogStatus.OnStopped;

        /// <summary>
        /// Pausing does not change TracklogRecording, so a paused log still offers Stop, with
        /// Resume in place of Pause as the second item.
        /// </summary>
        public List<string> TracklogMenuItems => _gpsConnectionService.TracklogRecording
            ? new List<string> { TracklogStop, _gpsConnectionService.TracklogPaused ? TracklogResume : TracklogPause }
            : new List<string> { TracklogStart };

        public const string TracklogStart = "トラックログ開始", TracklogStop = "トラックログ停止",
            TracklogPause = "トラックログ一時停止", TracklogResume = "トラックログ再開";

        /// <summary>
        /// The timestamp is compared with local DateTime.Now. Only a fix strictly older than one
        /// minute counts as delayed.
        /// </summary>
        bool SignalDelayed => _gpsConnectionService.Location.Timestamp < DateTime.Now.AddMinutes(-1);

        public string IconName
        {
            get
            {
                // NoTimestamp and NoData fall through to the default plain icon.
                switch (Status)
                {
                    case GeolocationStatus.Accurate:
                        return "gnss-green.png";

                    case GeolocationStatus.NoSignal:
                    case GeolocationStatus.Delayed:
                    case GeolocationStatus.SignalLow:
                        return "gnss-red.png";

                    default:
                        return "gnss.png";
                }
            }
        }
        public void UserMovedMap()
        {
            // Following stops when the user drags the map. This method does not turn following
            // back on.
            Centred = false;
        }

        async void LocationUpdated()
        {
            // A location update raises all four names, so bindings read the computed properties
            // again. TracklogStatus is included here as well as in the tracklog event handler.
            NotifyPropertyChanged(nameof(AccurateLocation));
            NotifyPropertyChanged(nameof(IconName));
            NotifyPropertyChanged(nameof(TracklogStatus));
            NotifyPropertyChanged("PositionLatLon");
        }
    }

}
