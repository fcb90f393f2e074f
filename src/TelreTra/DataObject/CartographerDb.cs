/*
 * Holds a cartographer's name, license text and logo image as a Mobile Services row, with its id
 * and version under lower-case JSON names.
 */
using Newtonsoft.Json;

namespace TelreTra.DataObject
{
    public class CartographerDb
    {
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        [Microsoft.WindowsAzure.MobileServices.Version]
        [JsonProperty(PropertyName = "version")]
        public string Version { get; set; }

        public string Name { get; set; }

        public string LicenseText { get; set; }

        /// <summary>
        /// Json.NET writes this byte array as a base64 string.
        /// </summary>
        public byte[] Logo { get; set; }
    }
}
