// Stand-in for App Center Analytics (Microsoft.AppCenter.Analytics). Nothing is sent anywhere: the
// tracked events go nowhere.
using System.Collections.Generic;

namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
        public static void TrackEvent(string name, IDictionary<string, string> properties = null)
        {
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
}
