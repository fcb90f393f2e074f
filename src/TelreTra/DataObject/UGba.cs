/*
 * Stores one byte payload for a user and a map type as an Azure Mobile Services row. Id and
 * Version take lowercase JSON names, with Version marked so updates are checked against the stored
 * version; the remaining properties pass straight through to their fields.
 */
using System;
using Microsoft.WindowsAzure.MobileServices;
using Newtonsoft.Json;

namespace TelreTra.DataObject
{
    public class UGba
    {
        private string _id;

        private string _version;

        private int _userId;

        /// <summary>
        /// An int, so a row whose JSON lacks MapTypeId reads back as 0 rather than failing.
        /// </summary>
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
            // UserId reads and writes _userId, so the JSON name follows the property, not the field.
            get { return _userId; }
            set { _userId = value; }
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
