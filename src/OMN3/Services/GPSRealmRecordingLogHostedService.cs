/*
 * Stores each GPS fix as a RealmGPSLocation in a realm file in the app's data folder. The realm is
 * opened afresh for every fix and disposed once the write is done. Every field of the fix is
 * copied, and a missing altitude is stored as 0.
 */
using System.IO;
using System.Linq;
using Realms;
using TelreTra.DataObject;
using TelreTra.Interfaces;

namespace OMN3.Services
{
    /// <summary>
    /// Adds each GPS fix to the realm gps-log.realm in the working directory.
    /// </summary>
    public class GPSRealmRecordingLogHostedService : GPSLocationHostedService
    {
        public GPSRealmRecordingLogHostedService(IGPSConnectionService gpsConnectionService)
            : base(gpsConnectionService)
        {
        }

        private static string RealmPath => Path.Combine(ServicesConstants.WorkingDirectory, "gps-log.realm");

        protected override void Record(GPSLocation location)
        {
            using (var realm = Realm.GetInstance(RealmPath))
            {
                realm.Write(() =>
                {
                    // Id is one more than the number of fixes already stored, counted inside the
                    // same write. With 3 fixes stored, the new one gets Id 4.
                    realm.Add(new RealmGPSLocation
                    {
                        Id = realm.All<RealmGPSLocation>().Count() + 1,
                        Latitude = location.Latitude,
                        Longitude = location.Longitude,
                        Altitude = location.Altitude ?? 0,
                        Accuracy = location.Accuracy,
                        AltitudeAccuracy = location.AltitudeAccuracy,
                        Heading = location.Heading,
                        Speed = location.Speed,
                        Timestamp = location.Timestamp
                    });
                });
            }
        }
    }
}
