/*
 * Holds one named byte payload for a user as an Azure Mobile Services row, with the string Id and
 * the concurrency Version under lowercase JSON names. Name, SubBytes and UserId use
 * expression-bodied accessors over explicit fields but behave as plain get/set pairs.
 */
using System;
using Microsoft.WindowsAzure.MobileServices;
using Newtonsoft.Json;

namespace TelreTra.DataObject
{
    public class OMN3Subs
{
        private string _id;

        private string _version;

        private string _name;

        private byte [] _subBytes;


        private int _userId;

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

        public string Name { get => _name; set => _name = value; }
        public byte[] SubBytes { get => _subBytes; set => _subBytes = value; }
        public int UserId { get => _userId; set => _userId = value; }
    }
}
