/*
 * Tracks one session's start and finish times, its platform and a random id.
 */
using System;

namespace TelreTra.DataObject
{
    public class SessionObject
    {
        string guid;
        SessionObjectPlatform platform;


        public SessionObject()
        {
        }
        
        public DateTime Started { get; set; }
        public DateTime Finished { get; set; }
        public string GUID { get { return guid; } set { guid = value; } }
        public SessionObjectPlatform SessionObjectPlatform { get { return platform; } set { platform = value; } }

        /// <summary>
        /// Starts the session now, under a new id.
        /// </summary>
        public void Init()
        {
            // Uses local time, not UTC, so stored values depend on the device's time zone.
            Started = DateTime.Now;
            // Yields a new 36-character hyphenated id on each call, so calling Init again starts a
            // fresh session and replaces the start time.
            guid = Guid.NewGuid().ToString();
        }
        
    }
}
