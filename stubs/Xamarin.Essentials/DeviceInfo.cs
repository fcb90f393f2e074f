// Stand-in for Xamarin.Essentials.DeviceInfo, whose netstandard build throws on this OS: the
// program runs as its macOS head.
namespace Xamarin.Essentials
{
    public static class DeviceInfo
    {
        public static DevicePlatform Platform => DevicePlatform.macOS;
    }
}
