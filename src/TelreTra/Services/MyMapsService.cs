using TelreTra.Interfaces;
using TelreTra.DataObject;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Threading;
using OMN3.macOS.Map;
using Xamarin.Essentials;

namespace TelreTra.Services
{
    public class MyMapsService : IMyMapsService
    {
        /// <summary>
        /// Static, so one gate with a single slot is shared by every instance; each Release must
        /// match one earlier wait, or the count grows past one and SemaphoreSlim throws.
        /// </summary>
        private static readonly SemaphoreSlim Access = new SemaphoreSlim(1, 1);
        /// <summary>
        /// Static as well, so Reset and RemoveStatuses on different instances still exclude each
        /// other.
        /// </summary>
        private static readonly object readWriteLock = new object();

        private List<Map.Map> _myMaps = new List<Map.Map>();

        private Coverage _coverage;

        // Allow the selected coverage to be set and it's maptypeid to get to the list of maps
        public Coverage SelectedMapCoverage
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _coverage = value; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Reset()
        {
            lock (readWriteLock)
            {
                // An empty list is left as is; the coverage is cleared either way.
                if (_myMaps != null && _myMaps.Count > 0)
                {
                    _myMaps.Clear();
                }

                _coverage = null;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void RemoveStatuses()
        {
            lock (readWriteLock)
            {
                foreach (var map in _myMaps)
                {
                    // Each map stays in the list; only its status goes back to Unknown.
                    map.Status = Maps.MyMaps.MapStatus.Unknown;
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private void ReleaseLock(
            [CallerFilePath] string file = "",
            [CallerLineNumber] int line = 0,
            [CallerMemberName] string member = "")
        {
            // The caller attributes are filled in by the compiler and not used here.
            Access.Release();
        }
    }
}
