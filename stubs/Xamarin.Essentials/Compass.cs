// Stand-in for Xamarin.Essentials' compass, whose sensor is not on this OS: its readings are the
// courses of the GPS device stand-in's fixes (Plugin.Geolocator), one for each fix made on the move.
using System;
using Plugin.Geolocator;
using Plugin.Geolocator.Abstractions;

namespace Xamarin.Essentials
{
    public static class Compass
    {
        public static event EventHandler<CompassChangedEventArgs> ReadingChanged;

        public static bool IsMonitoring { get; private set; }

        public static void Start(SensorSpeed sensorSpeed)
        {
            if (IsMonitoring)
                return;
            IsMonitoring = true;
            CrossGeolocator.Current.PositionChanged += OnPositionChanged;
        }

        public static void Stop()
        {
            CrossGeolocator.Current.PositionChanged -= OnPositionChanged;
            IsMonitoring = false;
        }

        private static void OnPositionChanged(object sender, PositionEventArgs e)
        {
            if (e.Position.Speed > 0)
                ReadingChanged?.Invoke(null, new CompassChangedEventArgs(new CompassData(e.Position.Heading)));
        }
    }

    public enum SensorSpeed
    {
        Default,
        UI,
        Game,
        Fastest
    }

    public readonly struct CompassData
    {
        public CompassData(double headingMagneticNorth)
        {
            HeadingMagneticNorth = headingMagneticNorth;
        }

        public double HeadingMagneticNorth { get; }
    }

    public class CompassChangedEventArgs : EventArgs
    {
        public CompassChangedEventArgs(CompassData reading)
        {
            Reading = reading;
        }

        public CompassData Reading { get; }
    }
}
