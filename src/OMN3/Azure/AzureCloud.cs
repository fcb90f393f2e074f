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
        /// <summary>
        /// Tells how far a sync is, in percent; on the main thread, where the busy indicator shows
        /// until it reaches 100.
        /// </summary>
        public static void NotifySync(double aPct, string aMessage)
        {
            if (App.SharedApp == null)
            {
                SyncEvent?.Invoke(aPct, aMessage);
                return;
            }
            Device.BeginInvokeOnMainThread(() =>
            {
                if (aPct < 100)
                    App.SharedApp.ShowActivityIndicator();
                else
                    App.SharedApp.HideActivityIndicator();
                if (SyncEvent != null) SyncEvent(aPct, aMessage);
            });
        }
    }
}
