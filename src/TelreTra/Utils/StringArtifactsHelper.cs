using System.Threading;

namespace TelreTra.Utils
{
    public static class StringArtifactsHelper
    {
        private static int _count;

        /// <summary>
        /// The prefix and a number no other id of this run has, e.g. "TRACK_SEGMENT_7".
        /// </summary>
        public static string GetUniqueID(string aPrefix)
        {
            return aPrefix + Interlocked.Increment(ref _count);
        }
    }
}
