/*
 * Stores a user's named speed, ascent and descent values as a Mobile Services row, with its id and
 * version mapped to the lower-case JSON names the service expects.
 */
using Microsoft.WindowsAzure.MobileServices;
using Newtonsoft.Json;
using TelreTra.Interfaces;
using System;

namespace TelreTra.DataObject
{
    public class EstimatedTimeDb
    {
        public EstimatedTimeDb()
        {
        }
        public EstimatedTimeDb(string aName, string aId)
        {
        }

        public EstimatedTimeDb(string version)
        {
        }

        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }
        public int UserId { get; set; }
        public string Name { get; set; }

        public double Speed { get; set; }
        public double Ascent { get; set; }
        public double Descent { get; set; }

        /// <summary>
        /// The service changes this on every write, and an update carrying an older value fails as
        /// a conflict instead of overwriting newer data.
        /// </summary>
        [Version]
        [JsonProperty(PropertyName = "version")]
        public string Version { get; set; }
    }
}
