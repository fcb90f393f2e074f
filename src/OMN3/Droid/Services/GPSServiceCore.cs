/*
 * Once Init has run, takes one GPS fix every fifteen minutes and appends it to Realm as a
 * RealmGPSLocation for the current user, keeping the last fix in _position. A single-permit
 * semaphore lets only one tick query the geolocator and write at a time. Stop halts the timer and
 * detaches the handler.
 */
using System;
using System.Linq;
using System.Threading;
using System.Timers;
using OMN3.Droid.DataObject;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;
using Realms;
using TelreTra.DataObject;
using Timer = System.Timers.Timer;

namespace OMN3.Droid.Services
{
    public static class GPSServiceCore
    {
        /// <summary>
        /// One permit: a tick that fires while another is still waiting for its fix queues here
        /// instead of running alongside it.
        /// </summary>
        private static readonly SemaphoreSlim _access = new SemaphoreSlim(1, 1);
        private static Position _position;
        private static Timer _timer;

        public static void Init()
        {
            try
            {
                // Interval is in milliseconds: 900 * 1000 = 900,000 ms, which is fifteen minutes.
                // Enabled starts false and Start turns it on, so the first fix comes one interval
                // after Init, not at once.
                _timer = new Timer
                {
                    Enabled = false,
                    Interval = 900 * 1000
                };
                _timer.Elapsed += TimerOnElapsed;
                _timer.Start();
            }
            catch (Exception ioEx)
            {
                Console.WriteLine("Error getting data from realm with flag isGoogleMapsUsed {0} ", ioEx);
            }
        }

        public static void Stop()
        {
            // Init must have run first; before that _timer is null.
            _timer.Stop();
            _timer.Elapsed -= TimerOnElapsed;
        }

        private static async void TimerOnElapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                await _access.WaitAsync();
                
                try
                {
                    // Waits up to two minutes for a fix.
                    var position = await CrossGeolocator.Current.GetPositionAsync(TimeSpan.FromMinutes(2));
                    
                    if (position != null)
                    {
                        _position = position;
                        
                        // Realm instances are confined to one thread, so the handler gets one for
                        // whichever pool thread it runs on.
                        var realm = RealmHelper.ForCurrentThread();

                        realm.Write(() =>
                        {
                            // Timestamp records the time of the write, not the time reported with
                            // the fix.
                            realm.Add(new RealmGPSLocation
                            {
                                DatabaseId = OMN3.Util.StaticSettings.LongUserId,
                                Timestamp = DateTimeOffset.UtcNow,
                                Latitude = position.Latitude,
                                Longitude = position.Longitude,
                                Altitude = position.Altitude,
                                Accuracy = position.Accuracy
                            });
                        });
                    }
                }
                finally
                {
                    // Released in finally so that a failed fix or write doesn't leave later ticks
                    // blocked.
                    _access.Release();
                }
            }
            catch (Exception ex) { }
        }
    }
}
