using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using OMN3.Services;

namespace OMN3.Download
{
    /// <summary>
    /// The map files queued for download, in order, each with the address it downloads from; kept
    /// in MapFileQueue.json in the working directory.
    /// </summary>
    public class MapFileQueue
    {
        private static string FilePath => Path.Combine(ServicesConstants.WorkingDirectory, "MapFileQueue.json");

        public MapFileQueue()
        {
            MapFileQueueDictionary = File.Exists(FilePath)
                ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath))
                : new Dictionary<string, string>();
        }

        public Dictionary<string, string> MapFileQueueDictionary { get; }

        public void Save()
        {
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(MapFileQueueDictionary));
        }
    }
}
