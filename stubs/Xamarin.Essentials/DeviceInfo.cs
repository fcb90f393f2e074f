// Stand-in for Xamarin.Essentials.DeviceInfo and DevicePlatform, whose netstandard build throws on this
// OS: the program runs on the macOS head.
using System;

namespace Xamarin.Essentials
{
    public static class DeviceInfo
    {
        /// <summary>
        /// Fixed to macOS on any machine, where Xamarin.Essentials reports the platform it actually
        /// runs on.
        /// </summary>
        public static DevicePlatform Platform => DevicePlatform.macOS;
    }

    public readonly struct DevicePlatform : IEquatable<DevicePlatform>
    {
        private readonly string _name;

        private DevicePlatform(string name)
        {
            _name = name;
        }

        public static DevicePlatform iOS { get; } = new DevicePlatform("iOS");

        public static DevicePlatform macOS { get; } = new DevicePlatform("macOS");

        public bool Equals(DevicePlatform other) => _name == other._name;

        public override bool Equals(object obj) => obj is DevicePlatform other && Equals(other);

        public override int GetHashCode() => _name?.GetHashCode() ?? 0;

        public static bool operator ==(DevicePlatform left, DevicePlatform right) => left.Equals(right);

        public static bool operator !=(DevicePlatform left, DevicePlatform right) => !left.Equals(right);

        public override string ToString() => _name;
    }
}
