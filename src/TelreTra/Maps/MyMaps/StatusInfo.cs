using System;
using Newtonsoft.Json;
using OMN3Cross;

namespace TelreTra.Maps.MyMaps
{
    /// <summary>
    /// Encapsulates the status of a Map.
    /// </summary>
    [Serializable]
    public class StatusInfo
    {
        private MapStatus mStatus;
        private string mMapID;
        private int mMapTypeID;
        private long mSize;
        private long mSizeOnDisk;

       
        /// <summary>
        /// Encapsulates the status of a Map.
        /// </summary>
        public StatusInfo(string mapId, int mapTypeId, MapStatus mapStatus, long size, long sizeOnDisk)
        {
            mStatus = mapStatus;
            mMapID = mapId;
            mMapTypeID = mapTypeId;
            mSize = size;
            mSizeOnDisk = sizeOnDisk;
           
        }

        /// <summary>
        /// Write-only; nothing in this class reads the value back.
        /// </summary>
        public MapStatus Status
        {
            set
            {
                mStatus = value;

               
            }
        }

        public string MapID
        {
            set
            {
                mMapID = value;
               
            }
        }

        public int MapTypeID
        {
            set
            {
                mMapTypeID = value;
               
            }
        }

        public long Size
        {
            set
            {
                mSize = value;
              
            }
        }



        public long SizeOnDisk
        {
            set
            {
                mSizeOnDisk = value;
               
            }

        }
    }
}
