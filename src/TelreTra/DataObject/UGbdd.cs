/*
 * Represents one byte payload tied to a user and a map type as an Azure Mobile Services row,
 * matching UGba and UGbd except that Gbdd holds the data. Id and Version use lowercase JSON names,
 * and the marked Version lets the service reject stale updates.
 */
using System;
using Microsoft.WindowsAzure.MobileServices;
using Newtonsoft.Json;

namespace TelreTra.DataObject
{
    public class UGbdd
    {
        private string _id;

        private string _version;

        private int _userId;

        /// <summary>
        /// Left at 0 when the JSON has no MapTypeId value, since an int cannot be null.
        /// </summary>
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
            // JSON name is UserId; the field name _userId does not reach the wire.
            get { return _userId; }
            set { _userId = value; }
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
