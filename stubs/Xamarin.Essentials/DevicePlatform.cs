// Stand-in for Xamarin.Essentials.DevicePlatform: the platform names the program compares with.
namespace Xamarin.Essentials
{
    public readonly struct DevicePlatform
    {
        private readonly string _name;

        private DevicePlatform(string name)
        {
            _name = name;
        }

        public static DevicePlatform iOS { get; } = new DevicePlatform("iOS");

        public static DevicePlatform Android { get; } = new DevicePlatform("Android");

        public static DevicePlatform macOS { get; } = new DevicePlatform("macOS");

        public static bool operator ==(DevicePlatform left, DevicePlatform right) => left._name == right._name;

        public static bool operator !=(DevicePlatform left, DevicePlatform right) => left._name != right._name;

        public override bool Equals(object obj) => obj is DevicePlatform other && other._name == _name;

        public override int GetHashCode() => _name?.GetHashCode() ?? 0;

        public override string ToString() => _name;
    }
}
