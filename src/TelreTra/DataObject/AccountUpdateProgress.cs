/*
 * Carries how far a user's account update has progressed, as a percent and status text, in a
 * Mobile Services table row.
 */
using Microsoft.WindowsAzure.MobileServices;
using Newtonsoft.Json;

namespace TelreTra.DataObject
{
    public class AccountUpdateProgress
    {
        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        /// <summary>
        /// Mobile Services sets and checks this value, so an update sent with a stale version is
        /// rejected as a conflict.
        /// </summary>
        [Version]
        [JsonProperty(PropertyName = "version")]
        public string Version { get; set; }

        public int UserId { get; set; }

        public float Percent { get; set; }

        public string Status { get; set; }
    }
}
