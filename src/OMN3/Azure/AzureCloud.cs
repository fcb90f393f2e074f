#if __ANDROID__
using OMN3.Droid.Support;
#endif

using OMN3.Alert;
using Xamarin.Forms;

namespace OMN3.Azure
{
    public static class AzureCloud
    {
        public delegate void SyncUpdateHandler(double aPct, string aMessage);
        public static event SyncUpdateHandler SyncEvent;
        public static void NotifySync(double aPct, string aMessage)
        { if (SyncEvent != null) SyncEvent(aPct, aMessage); }
    }
}
