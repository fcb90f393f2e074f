// Stand-in for Forms.Init of Xamarin.Forms.Platform.macOS (Xamarin.Mac), which does not run here:
// gives Forms its platform services, device information and system resources.
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.MacOS;

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static bool IsInitialized { get; private set; }

        public static void Init()
        {
            if (IsInitialized)
                return;
            Device.PlatformServices = new MacPlatformServices();
            Device.Info = new MacDeviceInfo();
            Device.SetIdiom(TargetIdiom.Desktop);
            DependencyService.Register<ISystemResourcesProvider, MacResourcesProvider>();
            IsInitialized = true;
        }
    }
}
