/*
 * Times the span from construction to Dispose, plus named segments started and stopped one at a
 * time. Dispose closes any open segment, then writes the total and each finished segment's
 * milliseconds to the debug output.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;

namespace TelreTra
{
    /// <summary>
    /// Times named segments of work; disposing it writes the whole time to the debug output.
    /// </summary>
    public class DebugTimer : IDisposable
    {
        private readonly Stopwatch _total = Stopwatch.StartNew();
        private readonly List<(string Name, TimeSpan Time)> _segments = new List<(string, TimeSpan)>();
        private Stopwatch _segment;
        private string _segmentName;

        public void StartSegment(string aName)
        {
            _segmentName = aName;
            // Starting a new segment while one runs replaces it, so the earlier one is never
            // recorded.
            _segment = Stopwatch.StartNew();
        }

        public void StopSegment()
        {
            if (_segment == null)
                return;
            _segments.Add((_segmentName, _segment.Elapsed));
            _segment = null;
        }

        public override string ToString()
        {
            return string.Join(", ", _segments.Select(s => $"{s.Name}: {s.Time.TotalMilliseconds} ms"));
        }

        public void Dispose()
        {
            StopSegment();
            Debug.WriteLine($"[DebugTimer] {_total.Elapsed.TotalMilliseconds} ms {this}");
        }
    }
}
