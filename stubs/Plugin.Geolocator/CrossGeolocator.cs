// Stand-in for the Geolocator plugin (Xam.Plugin.Geolocator), whose GPS device is not here. The device
// is a text file that the setting "GPSPositionsFile" names, one fix a line:
//     latitude longitude [altitude] [time]
// in decimal degrees and metres with a decimal point, the time in ISO 8601 (2021-06-01T10:00:00Z),
// separated by spaces; a fix without a time is taken at the time it is read. While listening, the
// lines of the file are reported in order, and lines added to it later as they come, each with the
// speed and the course (heading) of the way from the fix before, as a receiver works them out. No
// device is connected when the setting is empty or the file does not exist.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Plugin.Geolocator.Abstractions;
using Xamarin.Essentials;

namespace Plugin.Geolocator
{
    public static class CrossGeolocator
    {
        public static IGeolocator Current { get; } = new FileGeolocator();
    }

    internal class FileGeolocator : IGeolocator
    {
        private CancellationTokenSource _listening;
        private Task _reader;
        private Position _last;

        public event EventHandler<PositionEventArgs> PositionChanged;

        private static string FileName => Preferences.Get("GPSPositionsFile", "");

        public bool IsGeolocationAvailable => FileName != "" && File.Exists(FileName);

        public bool IsListening => _listening != null;

        public Task<bool> StartListeningAsync(TimeSpan minimumTime, double minimumDistance)
        {
            if (IsListening || !IsGeolocationAvailable)
                return Task.FromResult(false);
            var listening = _listening = new CancellationTokenSource();
            _last = null;
            string fileName = FileName;
            _reader = Task.Run(async () =>
            {
                long read = 0;
                while (!listening.IsCancellationRequested)
                {
                    if (!File.Exists(fileName))
                    {
                        _listening = null;
                        return;
                    }
                    read = ReadFixes(fileName, read, minimumDistance);
                    await Task.Delay(minimumTime, listening.Token).ContinueWith(_ => { });
                }
            });
            return Task.FromResult(true);
        }

        public async Task<bool> StopListeningAsync()
        {
            if (!IsListening)
                return false;
            _listening.Cancel();
            _listening = null;
            await _reader;
            return true;
        }

        /// <summary>
        /// Reports the whole lines after byte aFrom, and gives the byte after the last of them.
        /// </summary>
        private long ReadFixes(string aFileName, long aFrom, double aMinimumDistance)
        {
            byte[] bytes;
            using (var stream = new FileStream(aFileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                stream.Position = aFrom;
                bytes = new byte[stream.Length - aFrom];
                stream.ReadExactly(bytes);
            }
            int end = Array.LastIndexOf(bytes, (byte)'\n') + 1;
            foreach (string line in Encoding.UTF8.GetString(bytes, 0, end).Split('\n'))
            {
                var position = Parse(line);
                if (position == null)
                    continue;
                if (_last != null && Metres(_last, position) < aMinimumDistance)
                    continue;
                if (_last != null)
                    Move(_last, position);
                _last = position;
                PositionChanged?.Invoke(this, new PositionEventArgs(position));
            }
            return aFrom + end;
        }

        /// <summary>
        /// The fix of the file's last line.
        /// </summary>
        public Task<Position> GetPositionAsync(TimeSpan? timeout = null)
        {
            if (!IsGeolocationAvailable)
                return Task.FromResult<Position>(null);
            using (var stream = new FileStream(FileName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            using (var reader = new StreamReader(stream))
                return Task.FromResult(reader.ReadToEnd().Split('\n').Select(Parse).LastOrDefault(x => x != null));
        }

        private static Position Parse(string aLine)
        {
            string[] parts = aLine.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (parts.Length < 2)
                return null;
            return new Position
            {
                Latitude = double.Parse(parts[0], CultureInfo.InvariantCulture),
                Longitude = double.Parse(parts[1], CultureInfo.InvariantCulture),
                Altitude = parts.Length > 2 ? double.Parse(parts[2], CultureInfo.InvariantCulture) : 0,
                Timestamp = parts.Length > 3 ? DateTimeOffset.Parse(parts[3], CultureInfo.InvariantCulture) : DateTimeOffset.Now
            };
        }

        /// <summary>
        /// The speed from fix a to fix b, and, when b is elsewhere, the course; else a's course.
        /// </summary>
        private static void Move(Position a, Position b)
        {
            double metres = Metres(a, b), seconds = (b.Timestamp - a.Timestamp).TotalSeconds;
            b.Speed = seconds > 0 ? metres / seconds : 0;
            double north = b.Latitude - a.Latitude;
            double east = (b.Longitude - a.Longitude) * Math.Cos(a.Latitude * Math.PI / 180);
            b.Heading = metres > 0 ? (Math.Atan2(east, north) * 180 / Math.PI + 360) % 360 : a.Heading;
        }

        private static double Metres(Position a, Position b)
        {
            double north = (b.Latitude - a.Latitude) * Math.PI / 180;
            double east = (b.Longitude - a.Longitude) * Math.PI / 180 * Math.Cos(a.Latitude * Math.PI / 180);
            return 6371000 * Math.Sqrt(north * north + east * east);
        }
    }
}

namespace Plugin.Geolocator.Abstractions
{
    public interface IGeolocator
    {
        event EventHandler<PositionEventArgs> PositionChanged;

        bool IsGeolocationAvailable { get; }

        bool IsListening { get; }

        Task<bool> StartListeningAsync(TimeSpan minimumTime, double minimumDistance);

        Task<bool> StopListeningAsync();

        Task<Position> GetPositionAsync(TimeSpan? timeout = null);
    }

    public class Position
    {
        public double Latitude { get; set; }

        public double Longitude { get; set; }

        public double Altitude { get; set; }

        public double Accuracy { get; set; }

        /// <summary>
        /// Metres a second, and degrees clockwise from north.
        /// </summary>
        public double Speed { get; set; }

        public double Heading { get; set; }

        public DateTimeOffset Timestamp { get; set; }
    }

    public class PositionEventArgs : EventArgs
    {
        public PositionEventArgs(Position position)
        {
            Position = position;
        }

        public Position Position { get; }
    }
}
