using System.Threading.Tasks;
using TelreTra.Interfaces;

namespace OMN3.Services.Main
{
    /// <summary>
    /// The user's data in step with the cloud.
    /// </summary>
    public static class RealmSetup
    {
        /// <summary>
        /// Syncs every table with the cloud when someone is signed in.
        /// </summary>
        public static async Task StartSynchingWithCloudAsync()
        {
            var databaseService = App.Resolve<IDatabaseService>();
            if (await databaseService.MobileUserIsLoggedInAsync())
                await databaseService.SyncOfflineData();
        }
    }
}
