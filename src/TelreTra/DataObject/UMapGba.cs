/*
 * Holds one byte payload for a user, a map and a map type as an Azure Mobile Services row, adding
 * a MapId to the UGba shape. Id and Version keep lowercase JSON names, with Version marked so
 * updates are checked against the stored version.
 */
using System;
using Microsoft.WindowsAzure.MobileServices;
using Newtonsoft.Json;

namespace TelreTra.DataObject
{
    public class UMapGba
    {
        private string _id;

        private string _version;

        private int _userId;

        private int _mapId;

        private int _maptypeId;

        private byte[] _gba;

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
            // Backed by _userId; the wire name is UserId.
            get { return _userId; }
            set { _userId = value; }
        }

        /// <summary>
        /// An int here, while UMaps holds MapId as a string, so matching rows across the two needs
        /// a conversion.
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

        public byte[] Gba
        {
            get { return _gba; }
            set { _gba = value; }
        }
    }
}
