using System;
using System.IO;
using System.Linq;
using AppKit;
using Newtonsoft.Json;
using ALVATIA.Map;
using OMN3.Download;
using OMN3.Services;
using Plugin.Connectivity;
using Xamarin.Forms;
using File = System.IO.File;

namespace OMN3.Helpers
{
	/// <summary>
	/// Works through the map download queue one entry at a time.
	/// </summary>
	public static class MapsHelper
    {
        /// <summary>
        /// Both arguments are ignored; this only triggers the next queued map.
        /// </summary>
        public static void StartService(string aAction, Type type)
        {
            ProcessNextMap();
		}

        public static void ProcessNextMap()
        {
	        MapFileQueue mapFileQueue = new MapFileQueue();

            // A queued map counts as done once its marker file exists in the cache directory,
            // keyed by the first queue entry.
            if (CrossConnectivity.Current.IsConnected && (new MapFileQueue().MapFileQueueDictionary.Count > 0) &&
                (!File.Exists($@"{ServicesConstants.CacheDirectory}/{mapFileQueue.MapFileQueueDictionary.First().Key}.tempdownloadsuccessful"))) {

                var mapFile = new MapFileQueue().MapFileQueueDictionary.First();

                // The marker is written once the file is in, before the entry leaves the queue.
                using (var client = new PatientWebClientFast())
                {
                    client.DownloadFile(mapFile.Value, $@"{ServicesConstants.WorkingDirectory}/{mapFile.Key}");
                }

                File.WriteAllText($@"{ServicesConstants.CacheDirectory}/{mapFile.Key}.tempdownloadsuccessful", "");
                mapFileQueue.MapFileQueueDictionary.Remove(mapFile.Key);
                mapFileQueue.Save();

                ProcessNextMap();
            }   
            else if (mapFileQueue.MapFileQueueDictionary.Count == 0)
            {
                NMDownloadService.NothingQueuedOrDownloading();
            }
        }

        private static readonly object QueueLock = new object();

        /// <summary>
        /// Puts a file that is being downloaded in the queue with the address it comes from, so that
        /// the download carries on at the next start should the program end before it is in.
        /// </summary>
        public static void Enqueue(string aPath, string aUrl)
        {
            lock (QueueLock)
            {
                var key = Path.GetRelativePath(ServicesConstants.WorkingDirectory, aPath);
                var marker = $@"{ServicesConstants.CacheDirectory}/{key}.tempdownloadsuccessful";
                Directory.CreateDirectory(Path.GetDirectoryName(marker));
                File.Delete(marker);
                var mapFileQueue = new MapFileQueue();
                mapFileQueue.MapFileQueueDictionary[key] = aUrl;
                mapFileQueue.Save();
            }
        }

        /// <summary>
        /// Takes the file out of the queue once its download is over, done, failed or cancelled.
        /// </summary>
        public static void Dequeue(string aPath)
        {
            lock (QueueLock)
            {
                var mapFileQueue = new MapFileQueue();
                if (mapFileQueue.MapFileQueueDictionary.Remove(Path.GetRelativePath(ServicesConstants.WorkingDirectory, aPath)))
                    mapFileQueue.Save();
            }
        }
    }
}
