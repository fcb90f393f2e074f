// Stand-in for App Center Crashes (Microsoft.AppCenter.Crashes). Nothing is sent anywhere: the
// tracked errors go nowhere.
using System;

namespace Microsoft.AppCenter.Crashes
{
    public static class Crashes
    {
        public static void TrackError(Exception exception)
        {
        }
    }
}
