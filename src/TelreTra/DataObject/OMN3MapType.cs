using System;
using System.Runtime.CompilerServices;

using ALVATIA.Grids.GPs;

using Newtonsoft.Json;
using Microsoft.WindowsAzure.MobileServices;

namespace TelreTra.DataObject
{
	/// <summary>
	/// Map type details synced from the cloud. Id is sent as JSON "id".
	/// </summary>
	public class OMN3MapType 
	{
        string _id;
        string _version;
        Int32 _mapTypeId;
        string _shortName;
        string _fullName;
        Single _scale;
        GPDatum _mapDatum;
        Int32 _countryId;
        Int32 _cartographer;
        Int32 _sourceTilesY;
        Int32 _minLevelOfDetail;
        Int32 _maxLevelOfDetail;
        Single _metresPerPixel;
        Int32 _maxProcessed;
        byte[] _coverage;

        [JsonProperty(PropertyName = "id")]
        public string Id { [MethodImpl(MethodImplOptions.NoInlining)] set { } }

        /// <summary>
        /// The Azure Mobile Apps Version attribute marks this as the concurrency token. Keep the
        /// server's value unchanged on update, or the update may be rejected as a conflict.
        /// </summary>
        [Microsoft.WindowsAzure.MobileServices.Version]
        [JsonProperty(PropertyName = "version")]
        public string Version { [MethodImpl(MethodImplOptions.NoInlining)] set { } }

        public Int32 MapTypeId { [MethodImpl(MethodImplOptions.NoInlining)] set { } }
        public string ShortName { [MethodImpl(MethodImplOptions.NoInlining)] set { } }
        public string FullName { [MethodImpl(MethodImplOptions.NoInlining)] set { } }
        public Single Scale { [MethodImpl(MethodImplOptions.NoInlining)] set { } }
        public GPDatum MapDatum { [MethodImpl(MethodImplOptions.NoInlining)] set { } }

        // Cartography Information
        public Int32 CountryId { [MethodImpl(MethodImplOptions.NoInlining)] set { } }          // in case of country-specific cartography - ie. NSW etc
        public Int32 Cartographer { [MethodImpl(MethodImplOptions.NoInlining)] set { } }
        public Int32 SourceTilesY { [MethodImpl(MethodImplOptions.NoInlining)] set { } }

        // Tile information
        public Int32 MinLevelOfDetail { [MethodImpl(MethodImplOptions.NoInlining)] set { } }            // stored as a lod for Bing compatibility
        public Int32 MaxLevelOfDetail { [MethodImpl(MethodImplOptions.NoInlining)] set { } }           // ditto
        public Single MetresPerPixel { [MethodImpl(MethodImplOptions.NoInlining)] set { } }        // useful for when processing in Map Builder
        /// <summary>
        /// MaxProcessed is the highest Processed value a tile of this type can reach.
        /// DbTile.Processed is UInt16, so values over 65535 cannot be stored there.
        /// </summary>
        public Int32 MaxProcessed { [MethodImpl(MethodImplOptions.NoInlining)] set { } }              // max value of processed for each tile - useful in process tiles for Map Builder

        // Actual Map
        public byte[] Coverage { [MethodImpl(MethodImplOptions.NoInlining)] set { } }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public OMN3MapType() : base()
        { }
    }
}
