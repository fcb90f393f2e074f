using System;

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
        /// Static get-only; the value is shared across all instances.
        /// </summary>
        public static bool ConnectivityWiFi { get; }

        public static bool ConnectivityCellular { get; }

        public static bool Connectivity { get; }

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
