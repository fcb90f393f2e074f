using System;

using System.Collections.Generic;
using System.Threading;

using System.Threading.Tasks;
using ALVATIA.Map;
using OMN3.Map;

namespace ALVATIA.Grids.Height
{
    /// <summary>
    ///  Handles the local File Access Level -> File I/O
    /// </summary>
    public static class HeightsAccesor
    {
        static int _downloadingCount = 0;
        private static readonly Queue<string> cacheFiFoNasaHeights;
        private static readonly Dictionary<string, byte[]> dicNasaHeights;
        private static readonly int cacheSizeHeights;
        private static int cacheSizeUk;
        private static readonly SemaphoreSlim downloadAccess;
        private static readonly SemaphoreSlim _download;

        // access the Heights from a getwaypoint method
        public static async Task<double?> GetHeights(Waypoint aWaypoint)
        {
            // The waypoint's previous projection is what gets looked up.
            return await GetHeights(aWaypoint.Projection.PrevProj);
        }

        // Access the heights repository from a getwgs84point method
        public static async Task<double?> GetHeights(wgs84Pt wgs84Pt)
        {
            // This overload returns 0 for every point, so callers cannot tell a real height of
            // zero from no data.
            await Task.Delay(0); // need to keep this for now.
            return 0;
        }
    }
}
