// Stand-in for Xamarin.Essentials.DeviceInfo, whose netstandard build throws on this OS: the device
// is the Mac the program runs on.
using System;

namespace Xamarin.Essentials
{
    public static class DeviceInfo
    {
        public static DevicePlatform Platform => DevicePlatform.macOS;
    }

    public readonly struct DevicePlatform : IEquatable<DevicePlatform>
    {
        private readonly string _name;

        private DevicePlatform(string aName)
        {
            _name = aName;
        }

        public static DevicePlatform iOS { get; } = new DevicePlatform("iOS");

        public static DevicePlatform macOS { get; } = new DevicePlatform("macOS");

        public bool Equals(DevicePlatform other) => _name == other._name;

        public override bool Equals(object obj) => obj is DevicePlatform other && Equals(other);

        public override int GetHashCode() => _name?.GetHashCode() ?? 0;

        public override string ToString() => _name ?? "";

        public static bool operator ==(DevicePlatform left, DevicePlatform right) => left.Equals(right);

        public static bool operator !=(DevicePlatform left, DevicePlatform right) => !left.Equals(right);
    }
}
