using Xamarin.Forms;
#if __IOS__
using UIKit;
#endif

namespace OMN3.Utils
{
    public class Utils
    {
        /// <summary>
        /// Application version.
        /// </summary>
        public static string Version { get; } =
            DependencyService.Get<IAppVersion>().GetVersion();

        /// <summary>
        /// Total device memory.
        /// </summary>
        public static int DeviceMemory { get; } =
            DependencyService.Get<IGetTotalMemory>().GetMemory();

#if __IOS__
        public static bool IsIPhoneX => 2436 == (int)UIScreen.MainScreen.Bounds.Height;
#else
        public static bool IsIPhoneX => false;
#endif
#if __IOS__
        public static bool IsIPhoneXR => 1792 == (int)UIScreen.MainScreen.Bounds.Height;
#else
        public static bool IsIPhoneXR => false;
#endif
#if __IOS__
        public static bool IsIPhoneMAX => 2688 == (int)UIScreen.MainScreen.Bounds.Height;
#else
        public static bool IsIPhoneMAX => false;
#endif
    }
}
