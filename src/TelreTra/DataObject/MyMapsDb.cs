using System;
using System.Linq;

using Newtonsoft.Json;
using Microsoft.WindowsAzure.MobileServices;
using System.Runtime.CompilerServices;

using ALVATIA.Grids;
using TelreTra.Grids;

namespace TelreTra.DataObject
{
    /// <summary>
    /// Cloud record of one bought map. Id is a string sent as JSON "id". The mapName property keeps
    /// its lower-case first letter, and the JSON name follows that spelling.
    /// </summary>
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

        [JsonProperty(PropertyName = "id")]
        public string Id { [MethodImpl(MethodImplOptions.NoInlining)] set { } }
        /// <summary>
        /// Coverage and MyMapsBytes are opaque byte arrays passed through as they are.
        /// </summary>
        public byte[] Coverage { [MethodImpl(MethodImplOptions.NoInlining)] set { } }
        public string MapId { [MethodImpl(MethodImplOptions.NoInlining)] set { } }            // The MapType
        public string mapName { [MethodImpl(MethodImplOptions.NoInlining)] set { } }          // name of map
        public string ProductName { [MethodImpl(MethodImplOptions.NoInlining)] set { } }
        public int MapTypeId { [MethodImpl(MethodImplOptions.NoInlining)] set { } }          // the standard map type - 1 Road, 2 Topo
        public bool PermissionToDownloadMap { [MethodImpl(MethodImplOptions.NoInlining)] set { } }     // if bought, they would have permission to download individual maps.
        public DateTime Expires { [MethodImpl(MethodImplOptions.NoInlining)] set { } }             // expire date
        public byte[] MyMapsBytes { [MethodImpl(MethodImplOptions.NoInlining)] set { } }       // byte[] from MyMaps

        [MethodImpl(MethodImplOptions.NoInlining)]
        public MyMapsDb() : base()
        { }
    }
}
