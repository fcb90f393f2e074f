// Stand-in for App Center Crashes (Microsoft.AppCenter.Crashes). Nothing is sent anywhere: the
// tracked errors are kept in memory, in the order they were tracked.
using System;
using System.Collections.Generic;

namespace Microsoft.AppCenter.Crashes
{
    public static class Crashes
    {
        private static readonly List<Exception> _errors = new List<Exception>();

        /// <summary>
        /// The errors tracked so far.
        /// </summary>
        public static IReadOnlyList<Exception> Errors
        {
            get
            {
                lock (_errors)
                {
                    return _errors.ToArray();
                }
            }
        }

        public static void TrackError(Exception exception)
        {
            lock (_errors)
            {
                _errors.Add(exception);
            }
        }
    }
}
