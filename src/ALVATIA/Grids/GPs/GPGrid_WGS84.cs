/*
 * Holds a WGS84 position as a nullable latitude and longitude plus a height, filled from a map
 * pixel, a stream or a stored element. The write-only xValue, yValue and heightValue map onto
 * Longitude, Latitude and Height, so x is the longitude and y the latitude. The binary record is
 * version, type id, latitude, longitude and height, written and read in that order. The reader
 * throws on a record whose type id is not this type's.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace ALVATIA.Grids.GPs
{
	[Serializable] public partial class GPGrid_WGS84 : IGP, IPersistObject<IGPElement>
	{
		/// <summary>
		/// Starts at 1, takes the value read by CustomLoadFromStream, and is written back by
		/// CustomSaveToStream.
		/// </summary>
		private int ObjVersion = 1;

		[MethodImpl(MethodImplOptions.NoInlining)] public GPGrid_WGS84()
		{
		}

		/// <summary>
		/// The position of a map point, a pixel at its level of detail.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] public GPGrid_WGS84(TelreTra.OGrids.OPoint aPoint)
			: this()
		{
			// Converts the pixel position at its level of detail to latitude and longitude; Height
			// keeps its default of 0.
			var position = omn3Functions.Shared.Map.GoogleMaps.PixelToLatLon(aPoint.X, aPoint.Y, aPoint.LevelOfDetail);
			Latitude = position.Latitude;
			Longitude = position.Longitude;
		}

		public double? Latitude { get; set; }
		public double? Longitude { get; set; }
		public double Height { get; set; }

		public double xValue
		{
			[MethodImpl(MethodImplOptions.NoInlining)] set => Longitude = value;
		}

		public double yValue
		{
			[MethodImpl(MethodImplOptions.NoInlining)] set => Latitude = value;
		}

		public double heightValue
		{
			[MethodImpl(MethodImplOptions.NoInlining)] set => Height = value;
		}

		public string GridType { [MethodImpl(MethodImplOptions.NoInlining)] get; } = "WGS84";
		public enGridType iGridType { [MethodImpl(MethodImplOptions.NoInlining)] get; } = enGridType.geodesic;
		public int objTypeValue { [MethodImpl(MethodImplOptions.NoInlining)] get; } = GPObjTypeList.enGPGrid_WGS84;

		/// <summary>
		/// Record layout is version, type id, latitude, longitude, height.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] public void CustomSaveToStream(BinaryWriter aWriter)
		{
			aWriter.Write(ObjVersion);
			aWriter.Write(objTypeValue);
			// A null latitude or longitude is written as 0, so reloading it gives 0, not null.
			aWriter.Write(Latitude ?? 0);
			aWriter.Write(Longitude ?? 0);
			aWriter.Write(Height);
		}

		[MethodImpl(MethodImplOptions.NoInlining)] public void CustomLoadFromStream(BinaryReader aReader)
		{
			// The version comes before the type id here, the reverse of GPGeodesic's record.
			ObjVersion = aReader.ReadInt32();
			if (aReader.ReadInt32() != objTypeValue)
				throw new Exception("Mis-read of GPGrid_WGS84 object type");
			Latitude = aReader.ReadDouble();
			Longitude = aReader.ReadDouble();
			Height = aReader.ReadDouble();
		}

		/// <summary>
		/// Reached only through IPersistObject&lt;IGPElement&gt;; Height is left unchanged.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] void IPersistObject<IGPElement>.CustomLoadFromStream(IGPElement igpElement)
		{
			Latitude = igpElement.latitude;
			Longitude = igpElement.longitude;
		}
	}
}
