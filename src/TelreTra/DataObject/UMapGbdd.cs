/*
 * Represents one byte payload tied to a user, a map and a map type as an Azure Mobile Services
 * row, the map-scoped form of UGbdd. Id and Version use lowercase JSON names; Version is marked so
 * the service checks it on each update.
 */
using System;
using Microsoft.WindowsAzure.MobileServices;
using Newtonsoft.Json;

namespace TelreTra.DataObject
{
    public class UMapGbdd
    {
        private string _id;

        private string _version;

        private int _userId;

        private int _mapId;

        private int _maptypeId;

        private byte[] _gbdd;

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
            // JSON name is UserId; the backing field name _userId is not serialized.
            get { return _userId; }
            set { _userId = value; }
        }

        /// <summary>
        /// Reads back as 0 when the JSON omits it, because the field is a non-nullable int.
        /// </summary>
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

        public byte[] Gbdd
        {
            get { return _gbdd; }
            set { _gbdd = value; }
        }
    }
}
