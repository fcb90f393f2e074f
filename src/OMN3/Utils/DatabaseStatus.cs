using System;
using System.Threading.Tasks;
using OMN3.Const;
using Xamarin.Essentials;

namespace OMN3.Utils
{
    /// <summary>
    /// When the track list was last synchronised, kept in Preferences.
    /// </summary>
    public class DatabaseStatus
    {
        /// <summary>
        /// Milliseconds from 1 January of year 1 to the last sync; 0 before the first.
        /// </summary>
        public Task<double> LastSyncTrackList()
        {
            return Task.FromResult(Preferences.Get(Settings.LastSyncTrackList, 0.0));
        }

        public void UpdateLastSyncTrackList()
        {
            Preferences.Set(Settings.LastSyncTrackList, (DateTime.Now - new DateTime(1, 1, 1, 0, 0, 0)).TotalMilliseconds);
        }
    }
}
