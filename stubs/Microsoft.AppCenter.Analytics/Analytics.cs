// Stand-in for App Center Analytics (Microsoft.AppCenter.Analytics). Nothing is sent anywhere: the
// tracked events are kept in memory, in the order they were tracked.
using System.Collections.Generic;

namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
        private static readonly List<TrackedEvent> _events = new List<TrackedEvent>();

        /// <summary>
        /// The events tracked so far.
        /// </summary>
        public static IReadOnlyList<TrackedEvent> Events
        {
            get
            {
                lock (_events)
                {
                    return _events.ToArray();
                }
            }
        }

        public static void TrackEvent(string name, IDictionary<string, string> properties = null)
        {
            var copy = properties == null ? new Dictionary<string, string>() : new Dictionary<string, string>(properties);
            lock (_events)
            {
                _events.Add(new TrackedEvent(name, copy));
            }
        }

        /// <summary>
        /// The property keys the program names its event properties with.
        /// </summary>
        public static class PropertyNames
        {
            public const string Label = "Label";
            public const string Value = "Value";
        }
    }

    public class TrackedEvent
    {
        public TrackedEvent(string name, IReadOnlyDictionary<string, string> properties)
        {
            Name = name;
            Properties = properties;
        }

        public string Name { get; }

        public IReadOnlyDictionary<string, string> Properties { get; }
    }
}
