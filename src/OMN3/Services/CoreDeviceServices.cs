using System;
using System.Linq;
using System.Net.NetworkInformation;
using Plugin.Connectivity;

using Xamarin.Essentials;

namespace OMN3.Services
{
    /// <summary>
    /// Device compass and connectivity helpers, mostly static.
    /// </summary>
    public class CoreDeviceServices
    {
        private static int rotation;

        /// <summary>
        /// Default Ctor
        /// </summary>       
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public CoreDeviceServices()
        {
        }

        /// <summary>
        /// Static get-only, read from the device's network at each get; the value is shared across
        /// all instances.
        /// </summary>
        public static bool ConnectivityWiFi => IsUp(NetworkInterfaceType.Wireless80211);

        public static bool ConnectivityCellular => IsUp(NetworkInterfaceType.Wwanpp) || IsUp(NetworkInterfaceType.Wwanpp2);

        public static bool Connectivity => CrossConnectivity.Current.IsConnected;

        private static bool IsUp(NetworkInterfaceType aType) =>
            NetworkInterface.GetAllNetworkInterfaces().Any(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType == aType);

        /// <summary>
        /// Raised for each compass reading; Rotation holds its heading.
        /// </summary>
        public static event EventHandler CompassChanged;

        /// <summary>
        /// The last heading the compass read, in whole degrees from north.
        /// </summary>
        public static int Rotation => rotation;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void StartCompass()
        {
            if (Compass.IsMonitoring)
                return;
            Compass.ReadingChanged += Compass_Changed;
            Compass.Start(SensorSpeed.UI);
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void StopCompass()
        {
            Compass.Stop();
            Compass.ReadingChanged -= Compass_Changed;
        }

        /// <summary>
        /// Signature matches the Xamarin.Essentials Compass.ReadingChanged handler.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void Compass_Changed(object sender, CompassChangedEventArgs e)
        {
            rotation = (int)e.Reading.HeadingMagneticNorth;
            CompassChanged?.Invoke(null, EventArgs.Empty);
        }
    }
}
