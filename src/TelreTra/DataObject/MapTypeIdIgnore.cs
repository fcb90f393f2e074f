/*
 * Holds the table id, the server version and a map type number, as a record the mobile service
 * client can store and sync.
 */
using Microsoft.WindowsAzure.MobileServices;
using Newtonsoft.Json;
using System;

namespace TelreTra.DataObject
{
    public class MapTypeIdIgnore
    {
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        [Version]
        [JsonProperty(PropertyName = "version")]
        public string Version { get; set; }

        public int MapTypeId { get; set; }
    }
}
