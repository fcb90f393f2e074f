/*
 * Describes one purchased-map record exchanged with an Azure Mobile Services table, joining
 * product, map definition, user and purchase numbers with a product and map name, a map type and
 * raw polygon bytes. Id and Version carry lowercase JSON names for the service, while the other
 * properties keep their own names. Every member is a plain get/set pair, so nothing is checked or
 * derived here.
 */
using System;
using Microsoft.WindowsAzure.MobileServices;
using Newtonsoft.Json;

namespace TelreTra.DataObject
{
    public class OMN3Map
    {
        private string _id;

        private string _version;

        private int _productId;

        private int _mapDefId;

        private int _userId;

        private int _purchasedMapId;

        private string _productName;

        private string _mapName;

        private int _mapTypeId;

        private byte[] _polygons;

        [JsonProperty(PropertyName = "id")]
        public string Id
        {
            get { return _id; }
            set { _id = value; }
        }

        /// <summary>
        /// Marking Version lets the Mobile Services client send the stored version back on update,
        /// so the service can refuse a write made from a stale copy of the row.
        /// </summary>
        [Version]
        [JsonProperty(PropertyName = "version")]
        public string Version
        {
            get { return _version; }
            set { _version = value; }
        }

        public int ProductId
        {
            get { return _productId; }
            set { _productId = value; }
        }

        public int MapDefId
        {
            get { return _mapDefId; }
            set { _mapDefId = value; }
        }

        public int UserId
        {
            get { return _userId; }
            set { _userId = value; }
        }

        public int PurchasedMapId
        {
            get { return _purchasedMapId; }
            set { _purchasedMapId = value; }
        }

        /// <summary>
        /// An auto-property with no backing field; if the incoming JSON omits it, it stays
        /// DateTime.MinValue.
        /// </summary>
        public DateTime Purchased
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
        public int MapTypeId
        {
            get { return _mapTypeId; }
            set { _mapTypeId = value; }
        }
        /// <summary>
        /// Json.NET writes a byte array as base64 text, so bytes 1, 2, 3 travel as "AQID", and a
        /// null array travels as JSON null.
        /// </summary>
        public byte[] Polygons
        {
            get { return _polygons; }
            set { _polygons = value; }
        }

        /// <summary>
        /// Set when the record is deleted on the server and kept only to pass that on.
        /// </summary>
        public bool Deleted { get; set; }
    }
}
