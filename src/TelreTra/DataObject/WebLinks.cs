/*
 * Holds a single URL as an Azure Mobile Services row, with the string Id and the concurrency
 * Version under lowercase JSON names. Url is a plain string that is neither checked nor parsed, so
 * any text or null is accepted.
 */
using System;
using Microsoft.WindowsAzure.MobileServices;
using Newtonsoft.Json;

namespace TelreTra.DataObject
{
    public class WebLinks
{
        private string _id;

        private string _version;

        private string _url;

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

        public string Url
        {
            get { return _url; }
            set { _url = value; }
        }
    }
}
