/*
 * Stores a named byte array for one user as a mobile service table record, with an id and a server
 * version. The version lets the server detect concurrent changes.
 */
using Microsoft.WindowsAzure.MobileServices;
using Newtonsoft.Json;

namespace TelreTra.DataObject
{
    public class StyleLineDb
    {
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        public int UserId { get; set; }
        public string Name { get; set; }
        public byte[] StyleLineBytes { get; set; }

        [Version]
        [JsonProperty(PropertyName = "version")]
        public string Version { get; set; }

        /// <summary>
        /// This public parameterless constructor lets Json.NET create instances when reading rows.
        /// </summary>
        public StyleLineDb()
        {
        }

        public StyleLineDb(string aName, string aId)
        {

        }

        public StyleLineDb(string version)
        {
        }
    }
}
