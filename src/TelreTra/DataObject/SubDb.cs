/*
 * Stores a named byte array for one user as a mobile service table record, keyed by id and
 * versioned.
 */
using Microsoft.WindowsAzure.MobileServices;
using Newtonsoft.Json;

namespace TelreTra.DataObject
{
    public class SubDb
    {
        private string _id;

        /// <summary>
        /// Reads and writes the _id field directly, and is serialized as "id".
        /// </summary>
        [JsonProperty(PropertyName = "id")]
        public string Id { get { return _id; } set { _id = value; } }

        [Version]
        [JsonProperty(PropertyName = "version")]
        public string Version { get; set; }

        public string Name { get; set; }
        public int UserId { get; set; }
        public byte[] SubBytes { get; set; }

        /// <summary>
        /// This public parameterless constructor lets Json.NET create instances when reading rows.
        /// </summary>
        public SubDb()
        {
        }

        public SubDb(string version)
        {
        }
    }
}
