/*
 * Lists one map entry for a user as an Azure Mobile Services row, with its map type, product and
 * map names, a MyMaps flag and purchase and expiry dates. Id and Version carry lowercase JSON
 * names and Version is marked for the service's concurrency check. All members are plain get/set
 * pairs with no derived values.
 */
using System;
using Microsoft.WindowsAzure.MobileServices;
using Newtonsoft.Json;

namespace TelreTra.DataObject
{
    public class UMaps
    {
        private string _id;

        private string _version;

        private int _userId;

        private string _mapId;

        private int _maptypeId;

        private string _productName;

        private string _mapName;

        private bool _myMaps;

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
            get { return _userId; }
            set { _userId = value; }
        }

        /// <summary>
        /// Held as a string, unlike the int MapId of the UMapGb records, so comparing the two needs
        /// a conversion.
        /// </summary>
        public string MapId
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
        /// An auto-property; if the JSON lacks it, it keeps DateTime.MinValue.
        /// </summary>
        public DateTime PurchasedDate
        {
            get ; set ;
        }

        public string ProductName
        {
            get { return _productName; }
            set { _productName = value; }
        }
        public string MapName
        {
            get { return _mapName; }
            set { _mapName = value; }
        }

        /// <summary>
        /// A non-nullable bool, so a row without this value reads back as false.
        /// </summary>
        public bool MyMaps
        {
            get { return _myMaps; }
            set { _myMaps = value; }
        }
        /// <summary>
        /// Like PurchasedDate, it defaults to DateTime.MinValue when the JSON omits it, and nothing
        /// here orders it against the purchase date.
        /// </summary>
        public DateTime ExpiryDate
        {
            get ; set ;
        }
    }
}
