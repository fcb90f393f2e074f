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
        public string Id { get => _id; set => _id = value; }

        /// <summary>
        /// The Azure Mobile Apps Version attribute marks this as the concurrency token. Keep the
        /// server's value unchanged on update, or the update may be rejected as a conflict.
        /// </summary>
        [Microsoft.WindowsAzure.MobileServices.Version]
        [JsonProperty(PropertyName = "version")]
        public string Version { get => _version; set => _version = value; }

        public Int32 MapTypeId { get => _mapTypeId; set => _mapTypeId = value; }
        public string ShortName { get => _shortName; set => _shortName = value; }
        public string FullName { get => _fullName; set => _fullName = value; }
        public Single Scale { get => _scale; set => _scale = value; }
        public GPDatum MapDatum { get => _mapDatum; set => _mapDatum = value; }

        // Cartography Information
        public Int32 CountryId { get => _countryId; set => _countryId = value; }          // in case of country-specific cartography - ie. NSW etc
        public Int32 Cartographer { get => _cartographer; set => _cartographer = value; }
        public Int32 SourceTilesY { get => _sourceTilesY; set => _sourceTilesY = value; }

        // Tile information
        public Int32 MinLevelOfDetail { get => _minLevelOfDetail; set => _minLevelOfDetail = value; }            // stored as a lod for Bing compatibility
        public Int32 MaxLevelOfDetail { get => _maxLevelOfDetail; set => _maxLevelOfDetail = value; }           // ditto
        public Single MetresPerPixel { get => _metresPerPixel; set => _metresPerPixel = value; }        // useful for when processing in Map Builder
        /// <summary>
        /// MaxProcessed is the highest Processed value a tile of this type can reach.
        /// DbTile.Processed is UInt16, so values over 65535 cannot be stored there.
        /// </summary>
        public Int32 MaxProcessed { get => _maxProcessed; set => _maxProcessed = value; }              // max value of processed for each tile - useful in process tiles for Map Builder

        // Actual Map
        public byte[] Coverage { get => _coverage; set { _coverage = value; _alertContourCoverage = null; } }

        /// <summary>
        /// The rotation of the map's tiles, and of its category's: a map of a rotated category whose
        /// own rotation is 0 is drawn from the interpolated files.
        /// </summary>
        public Int32 Rotation { get; set; }
        public Int32 CategoryRotation { get; set; }

        OMN3.macOS.Map.Coverage _alertContourCoverage;

        [JsonIgnore, SQLite.Ignore]
        public MapTypeCategory MapTypeCategory => new MapTypeCategory { Rotation = CategoryRotation };

        /// <summary>
        /// The coverage that Coverage's bytes hold.
        /// </summary>
        [JsonIgnore, SQLite.Ignore]
        public OMN3.macOS.Map.Coverage AlertContourCoverage => _alertContourCoverage ??= OMN3.macOS.Map.Coverage.FromBytes(_coverage);

        [JsonIgnore, SQLite.Ignore]
        public System.Collections.Generic.List<OMN3.Map.wgs84Polygon> Shapes => AlertContourCoverage.Polygons;

        [JsonIgnore, SQLite.Ignore]
        public GridAttributes GridAttributes => new GridAttributes(this);

        [MethodImpl(MethodImplOptions.NoInlining)]
        public OMN3MapType() : base()
        { }
    }
}
