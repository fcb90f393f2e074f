using Xamarin.Forms;

namespace OMN3.Droid
{
    public static class DeviceInfo
    {
        /// <summary>
        /// The height of the screen the app's main page takes.
        /// </summary>
        public static double ScreenHeight => Application.Current.MainPage.Height;
    }
}
