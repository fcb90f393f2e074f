/*
 * Pairs a map type number and a date with a byte array, as a mobile service table record.
 */
using System;
using Microsoft.WindowsAzure.MobileServices;
using Newtonsoft.Json;

namespace TelreTra.DataObject
{
    public class PkgDateGba
    {
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        /// <summary>
        /// Holds the server's row version, which the client sends back on update so concurrent
        /// changes are detected.
        /// </summary>
        [Version]
        [JsonProperty(PropertyName = "version")]
        public string Version { get; set; }

        public int MapTypeId { get; set; }
        public DateTime Date { get; set; }
        public byte[] Gba { get; set; }
    }
}
