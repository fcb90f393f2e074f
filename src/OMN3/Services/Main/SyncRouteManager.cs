using System;
using System.Threading.Tasks;
using TelreTra.Interfaces;

namespace OMN3.Services.Main
{
    /// <summary>
    /// Syncs the routes (the GPX records) with the cloud when someone is signed in, from the moment
    /// it is made.
    /// </summary>
    public class SyncRouteManager
    {
        public SyncRouteManager()
        {
            _ = SyncAsync();
        }

        private static async Task SyncAsync()
        {
            try
            {
                var databaseService = App.Resolve<IDatabaseService>();
                if (await databaseService.MobileUserIsLoggedInAsync())
                    await databaseService.SyncDbGPXAsync();
            }
            catch (Exception e)
            {
                TelreTra.Log.Error(e, nameof(SyncRouteManager));
            }
        }
    }
}
