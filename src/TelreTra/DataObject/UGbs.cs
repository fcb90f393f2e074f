/*
 * Stores one byte payload per user as an Azure Mobile Services row, keyed by MapTypeZoomId where
 * UGba, UGbd and UGbdd use MapTypeId. Id and Version carry lowercase JSON names, and Version is
 * marked for the service's concurrency check on update.
 */
using System;
using Microsoft.WindowsAzure.MobileServices;
using Newtonsoft.Json;

namespace TelreTra.DataObject
{
    public class UGbs
    {
        private string _id;

        private string _version;

        private int _userId;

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
            // Backed by _userId but serialized under the property name UserId.
            get { return _userId; }
            set { _userId = value; }
        }
        /// <summary>
        /// Its JSON name is MapTypeZoomId, so a filter written against MapTypeId on the other
        /// tables does not match this column.
        /// </summary>
        public int MapTypeZoomId
        {
            get { return _maptypezoomId; }
            set { _maptypezoomId = value; }
        }
        public byte[] Gbs
        {
            get { return _gbs; }
            set { _gbs = value; }
        }
    }
}
