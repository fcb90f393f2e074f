/*
 * Keeps one byte payload per user and map as an Azure Mobile Services row, keyed by MapTypeZoomId
 * like UGbs rather than by MapTypeId. Id and Version keep lowercase JSON names, with Version
 * marked for the service's concurrency check.
 */
using System;
using Microsoft.WindowsAzure.MobileServices;
using Newtonsoft.Json;

namespace TelreTra.DataObject
{
    public class UMapGbs
    {
        private string _id;

        private string _version;

        private int _userId;

        private int _mapId;

        private int _maptypezoomId;

        private byte[] _gbs;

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
            // Backed by _userId, serialized as UserId.
            get { return _userId; }
            set { _userId = value; }
        }

        public int MapId
        {
            get { return _mapId; }
            set { _mapId = value; }
        }

        public int MapTypeZoomId
        {
            get { return _maptypezoomId; }
            set { _maptypezoomId = value; }
        }

        /// <summary>
        /// Sent as base64 text; bytes 1, 2, 3 become "AQID" in the JSON body.
        /// </summary>
        public byte[] Gbs
        {
            get { return _gbs; }
            set { _gbs = value; }
        }
    }
}
