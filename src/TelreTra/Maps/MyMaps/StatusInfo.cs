/*
 * Holds one map's status, id, type id, size and size on disk. The constructor and the setters
 * store values as given, with no checks or events, so nothing ties SizeOnDisk to Size.
 */
using System;

namespace TelreTra.Maps.MyMaps
{
    /// <summary>
    /// Encapsulates the status of a Map.
    /// </summary>
    [Serializable]
    public class StatusInfo
    {
        /// <summary>
        /// [Serializable] lets serializers that honour it write these five private fields, so
        /// renaming or retyping them changes the stored form of existing objects.
        /// </summary>
        private MapStatus mStatus;
        private string mMapID;
        private int mMapTypeID;
        /// <summary>
        /// Size and SizeOnDisk are long, so sizes above 2 GB fit.
        /// </summary>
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

        public MapStatus Status
        {
            get => mStatus;
            set
            {
                mStatus = value;

               
            }
        }

        public string MapID
        {
            get => mMapID;
            set
            {
                mMapID = value;
               
            }
        }

        public int MapTypeID
        {
            get => mMapTypeID;
            set
            {
                mMapTypeID = value;
               
            }
        }

        public long Size
        {
            get => mSize;
            set
            {
                mSize = value;
              
            }
        }



        public long SizeOnDisk
        {
            get => mSizeOnDisk;
            set
            {
                mSizeOnDisk = value;
               
            }

        }
    }
}
