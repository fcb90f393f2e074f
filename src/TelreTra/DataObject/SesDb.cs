/*
 * Stores a named byte array for one user as a mobile service table record, keyed by id and
 * versioned for concurrent updates.
 */
using Microsoft.WindowsAzure.MobileServices;
using Newtonsoft.Json;

namespace TelreTra.DataObject
{
    public class SesDb
    {
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        [Version]
        [JsonProperty(PropertyName = "version")]
        public string Version { get; set; }

        public string Name { get; set; }
        public int UserId { get; set; }
        public byte[] SesBytes { get; set; }

        /// <summary>
        /// This public parameterless constructor lets Json.NET create instances when reading rows.
        /// </summary>
        public SesDb()
        {
        }

        public SesDb(string version)
        {
        }
    }
}
