using System;

namespace OMN3.ViewModels
{
    /// <summary>
    /// Tells the window which page to show next.
    /// </summary>
    public static class DeviceEventManager
    {
        /// <summary>
        /// Raised with the name of the page to switch to, e.g. "LoginToMainReload".
        /// </summary>
        public static event EventHandler<string> SwitchPage;

        public static void RaiseSwitchPageEvent(object sender, string page)
        {
            SwitchPage?.Invoke(sender, page);
        }
    }
}
