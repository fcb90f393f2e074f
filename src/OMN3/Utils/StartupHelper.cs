/*
 * Runs the startup data sync, but only when the network is available, StaticDataNew.LoggedIn is
 * set and the sync flag is false. It pushes offline data first, then pulls tracks if more than ten
 * minutes have passed since the last track-list sync, and afterwards records the new sync time.
 * Each of the two steps has its own try block, so a failure in the offline push does not stop the
 * track sync.
 */
using OMN3.Services;
using TelreTra.Interfaces;
using System;
using System.Diagnostics;
using System.Threading.Tasks;

namespace OMN3.Utils
{
    public static class StartupHelper
    {
        public static async Task StartupSync(IDatabaseService databaseService, DatabaseStatus databaseStatus, bool sync)
        {
            // Both flags are static state; if either is false the method returns without doing
            // anything.
            if ((StaticData.NetworkIsAvailable) && (StaticDataNew.LoggedIn))
            {
                if (!sync)
                {
                    try
                    {
                        // Offline data is pushed before tracks are pulled, and an exception here
                        // is only logged.
                        await databaseService.SyncOfflineData();
                    }
                    catch (Exception ex)
                    {
                        Debug.WriteLine(ex.Message);
                    }

                    try
                    {
                        // Now Sync New Tracks.
                        long sinceLastSync = Math.Abs((long)await databaseStatus.LastSyncTrackList() - (long)(DateTime.Now - new DateTime(1, 1, 1, 0, 0, 0)).TotalMilliseconds);
                        // The interval is the absolute difference in milliseconds between the
                        // stored last-sync value and now, counted from 1 January 0001; 600000 ms
                        // is ten minutes. Example: a last sync 601000 ms ago gives 601000, which
                        // exceeds the limit, so tracks are synced.
                        if (sinceLastSync > 600000.00)
                        {
                            // The last-sync time is updated only after SyncTracks returns, so if
                            // it throws, the next call finds the old time and tries again.
                            await databaseService.SyncTracks();
                            // need to store Last Sync date
                            databaseStatus.UpdateLastSyncTrackList();
                        }
                    }
                    catch (Exception ex)
                    {
                        Debug.WriteLine(ex.Message);
                    }
                }
            }
        }
    }
}
