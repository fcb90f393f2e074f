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
        /// Instance event, while the compass handler below is static, so handlers added per
        /// instance need their own route to be raised.
        /// </summary>
        public event EventHandler CompassChanged;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void StartCompass()
        {
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void StopCompass()
        {
        }

        /// <summary>
        /// Signature matches the Xamarin.Essentials Compass.ReadingChanged handler.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static void Compass_Changed(object sender, CompassChangedEventArgs e)
        {
        }
    }
}
