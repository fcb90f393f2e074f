/*
 * Describes one map record. It has a string Id, written to JSON as "id". It holds coverage as
 * bytes, a map id, a map name and a product name. It also carries an integer map type, a
 * download-permission flag, an expiry DateTime and a further byte array. Every member is a plain
 * settable property with no checks, so any value or null is accepted.
 */
using System;
using System.Linq;

using Newtonsoft.Json;
using Microsoft.WindowsAzure.MobileServices;
using System.Runtime.CompilerServices;

using ALVATIA.Grids;
using TelreTra.Grids;

namespace TelreTra.DataObject
{
    public class MyMapsDb
    {
        string _id;
        byte[] _coverage;
        string _mapId;
        string _mapName;
        string _productName;
        int _mapTypeId;
        bool _permissionToDownloadMap;
        byte[] _myMapsBytes;

        /// <summary>
        /// Unlike MyCoverageDb, this Id is a string.
        /// </summary>
        [JsonProperty(PropertyName = "id")]
        public string Id { get => _id; set => _id = value; }
        public byte[] Coverage { get => _coverage; set => _coverage = value; }
        public string MapId { get => _mapId; set => _mapId = value; }            // The MapType
        public string mapName { get => _mapName; set => _mapName = value; }          // name of map
        public string ProductName { get => _productName; set => _productName = value; }
        public int MapTypeId { get => _mapTypeId; set => _mapTypeId = value; }          // the standard map type - 1 Road, 2 Topo
        public bool PermissionToDownloadMap { get => _permissionToDownloadMap; set => _permissionToDownloadMap = value; }     // if bought, they would have permission to download individual maps.
        /// <summary>
        /// If never set, Expires stays default(DateTime), the earliest value the type holds.
        /// </summary>
        public DateTime Expires { get; set; }             // expire date
        public byte[] MyMapsBytes { get => _myMapsBytes; set => _myMapsBytes = value; }       // byte[] from MyMaps

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MyMapsDb() : base()
        { }
    }
}
