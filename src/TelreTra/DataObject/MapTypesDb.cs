/*
 * Describes one map type as a mobile service table record. The record carries the map type's name,
 * scale, zoom, tile format and size, datum, country and package size. Properties without a
 * JsonProperty attribute keep their exact names, such as mapTypeID, when serialized.
 */
using Microsoft.WindowsAzure.MobileServices;
using Newtonsoft.Json;
using System;

namespace TelreTra.DataObject
{
    public class MapTypesDb
    {
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        /// <summary>
        /// The mobile service client sends this value back on update, and the server rejects the
        /// change if the row has changed meanwhile.
        /// </summary>
        [Version]
        [JsonProperty(PropertyName = "version")]
        public string Version { get; set; }

        public int mapTypeID { get; set; }
        public string name { get; set; }
        public float scale { get; set; }
        public int tileFormat { get; set; }
        public int mapDatum { get; set; }
        public string shortName { get; set; }
        public int countryID { get; set; }
        public float zoom { get; set; }
        public int tileSide { get; set; }
        public float cmPerPixel { get; set; }
        public int pkgSize { get; set; }
        public float cmTileSide { get; set; }
        public int cartographer { get; set; }
    }
}
