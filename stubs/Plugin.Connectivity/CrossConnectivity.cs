// Stand-in for the Connectivity plugin (Xam.Plugin.Connectivity): connected means this machine has a
// network interface up other than the loopback one, unless the connection is set, as when the
// network is switched off or on.
using System.Linq;
using System.Net.NetworkInformation;

namespace Plugin.Connectivity
{
    public static class CrossConnectivity
    {
        public static ConnectivityImplementation Current { get; } = new ConnectivityImplementation();
    }

    public class ConnectivityImplementation
    {
        private bool? _connected;

        public bool IsConnected
        {
            get => _connected ?? NetworkInterface.GetAllNetworkInterfaces().Any(n =>
                n.OperationalStatus == OperationalStatus.Up &&
                n.NetworkInterfaceType != NetworkInterfaceType.Loopback);
            set => _connected = value;
        }
    }
}
