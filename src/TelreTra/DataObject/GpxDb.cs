using Microsoft.WindowsAzure.MobileServices;
using Newtonsoft.Json;

namespace TelreTra.DataObject
{
    /// <summary>
    /// Synced route file stored as raw bytes together with its folder and name.
    /// </summary>
    public class GpxDb
    {
        public GpxDb()
        {
        }
        /// <summary>
        /// The parameterized constructors set nothing; assign the properties after construction.
        /// </summary>
        public GpxDb(string fileName, string folder, string aId)
        {
        }

        public GpxDb(string fileName, string folder)
        {
        }

        public GpxDb(string version)
        {
        }

        [JsonProperty(PropertyName = "id")]
        public string Id { get; set; }

        [Version]
        [JsonProperty(PropertyName = "version")]
        public string Version { get; set; }

        public int UserId { get; set; }

        public string Folder { get; set; }

        public string FileName { get; set; }

        /// <summary>
        /// The whole file is held in memory and sent inside the record.
        /// </summary>
        public byte[] GpxBytes { get; set; }

        /// <summary>
        /// A deleted record is kept, marked, so that its deletion reaches the cloud, where it is the
        /// record's "deleted" mark.
        /// </summary>
        [JsonProperty(PropertyName = "deleted")]
        public bool IsDeleted { get; set; }
    }
}
