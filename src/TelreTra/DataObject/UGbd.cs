/*
 * Keeps one byte payload per user and map type as an Azure Mobile Services row, shaped like UGba
 * but with Gbd as its data column. Id and Version carry lowercase JSON names and Version drives
 * the service's concurrency check.
 */
using System;
using Microsoft.WindowsAzure.MobileServices;
using Newtonsoft.Json;

namespace TelreTra.DataObject
{
    public class UGbd
    {
        private string _id;

        private string _version;

        private int _userId;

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
            // Serialized as UserId though backed by _userId.
            get { return _userId; }
            set { _userId = value; }
        }
        public int MapTypeId
        {
            get { return _maptypeId; }
            set { _maptypeId = value; }
        }
        /// <summary>
        /// Sent as base64 text by Json.NET; an unset array goes out as null.
        /// </summary>
        public byte[] Gbd
        {
            get { return _gbd; }
            set { _gbd = value; }
        }
    }
}
