/*
 * Stores one byte payload per user, map and map type as an Azure Mobile Services row, the
 * map-scoped form of UGbd with Gbd as its data. Id and Version take lowercase JSON names, and the
 * marked Version lets the service reject writes based on an old copy.
 */
using System;
using Microsoft.WindowsAzure.MobileServices;
using Newtonsoft.Json;

namespace TelreTra.DataObject
{
    public class UMapGbd
    {
        private string _id;

        private string _version;

        private int _userId;

        private int _mapId;

        private int _maptypeId;

        private byte[] _gbd;

        [JsonProperty(PropertyName = "id")]
        public string Id
        {
            get { return _id; }
            set { _id = value; }
        }

        [Version]
        [JsonProperty(PropertyName = "version")]
        public string Version
        {
            get { return _version; }
            set { _version = value; }
        }

        public int UserId
        {
            // Serialized as UserId though the field is _userId.
            get { return _userId; }
            set { _userId = value; }
        }

        public int MapId
        {
            get { return _mapId; }
            set { _mapId = value; }
        }

        public int MapTypeId
        {
            get { return _maptypeId; }
            set { _maptypeId = value; }
        }

        /// <summary>
        /// Json.NET serializes the array as base64 text, so its JSON size is about four thirds of
        /// the byte count.
        /// </summary>
        public byte[] Gbd
        {
            get { return _gbd; }
            set { _gbd = value; }
        }
    }
}
