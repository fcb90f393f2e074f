using Microsoft.WindowsAzure.MobileServices;
using Newtonsoft.Json;

namespace TelreTra.DataObject
{
    /// <summary>
    /// Synced user icon image stored as bytes.
    /// </summary>
    public class IconDb
    {
        public IconDb()
        {
        }
        /// <summary>
        /// The arguments are ignored, so Name and Id stay null.
        /// </summary>
        public IconDb(string aName, string aId)
        {
        }

        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        public int UserId { get; set; }

        public string Name { get; set; }

        public byte[] IconBytes { get; set; }

        /// <summary>
        /// The icon's mood variant, added to its name in the icon's Expanded key.
        /// </summary>
        public string Emotion { get; set; }

        [Version]
        [JsonProperty(PropertyName = "version")]
        public string Version { get; set; }
    }
}
