/*
 * Describes a gazetteer entry as a Mobile Services row: a match string, a URL and two integer
 * sizes, keyed by id and versioned for concurrency.
 */
using Newtonsoft.Json;

namespace TelreTra.DataObject
{
    public class GazetteerDb
    {
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        [Microsoft.WindowsAzure.MobileServices.Version]
        [JsonProperty(PropertyName = "version")]
        public string Version { get; set; }

        public string Match { get; set; }

        public string Url { get; set; }

        public int Size { get; set; }
        public int Compressed { get; set; }
    }
}
