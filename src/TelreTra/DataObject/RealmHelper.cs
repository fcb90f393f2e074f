using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Plugin.Geolocator;
using Realms;
using TelreTra.Interfaces;
using Xamarin.Forms;

namespace TelreTra.DataObject
{
    /// <summary>
    /// The realm the GPS service keeps its fixes and track points in, and the state of that service.
    /// </summary>
    public class RealmHelper
    {
        private static ServiceIntent _tracklogIntent = new ServiceIntent();

        private RealmHelper()
        {
        }

        public static RealmHelper Instance { get; } = new RealmHelper();

        /// <summary>
        /// Stops the GPS device that fills the realm, and closes the realm.
        /// </summary>
        public async Task CloseAllAsync()
        {
            if (CrossGeolocator.Current.IsListening)
                await CrossGeolocator.Current.StopListeningAsync();
            ForCurrentThread().Dispose();
        }

        public static string RealmPath => Path.Combine(Xamarin.Essentials.FileSystem.AppDataDirectory, "gps.realm");

        public static Realm ForCurrentThread()
        {
            return Realm.GetInstance(RealmPath);
        }

        public static IQueryable<RealmGPSLocation> Locations()
        {
            return ForCurrentThread().All<RealmGPSLocation>();
        }

        public static IQueryable<RealmTrackpoint> Trackpoints()
        {
            return ForCurrentThread().All<RealmTrackpoint>();
        }

        /// <summary>
        /// The id of the tracklog being recorded, as the tab service keeps it; 0 when there is none.
        /// </summary>
        public static int RecordingTracklogId()
        {
            return DependencyService.Get<ITab>().RecordingTrackId;
        }

        /// <summary>
        /// The intent the GPS service was last started with, so that it can be started again alike.
        /// </summary>
        public static ServiceIntent TracklogIntent()
        {
            return _tracklogIntent;
        }

        public static void SaveTracklogIntent(string aType)
        {
            _tracklogIntent = new ServiceIntent { _type_ = aType };
        }

        /// <summary>
        /// True while the GPS service listens to the device.
        /// </summary>
        public static bool GPSServiceRunning()
        {
            return CrossGeolocator.Current.IsListening;
        }
    }

    /// <summary>
    /// What the GPS service is asked to do.
    /// </summary>
    public class ServiceIntent
    {
        public string _type_ { get; set; }
    }
}
