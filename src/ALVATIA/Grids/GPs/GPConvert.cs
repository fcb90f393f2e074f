/*
 * Converts a point from one grid or datum type to another by filling a destination point that the
 * caller passes by reference, or one made to match the source. ConvertTo casts both points to
 * dynamic, so the ConvertToSpecific overload is bound at run time from the actual types of both
 * points. The generic overload covers two points of the same type by round-tripping through a
 * binary stream. On the British side, NatGridUK links to OSGB and to OSGB36 latitude/longitude,
 * and only the latitude/longitude type shifts directly to WGS84; the Irish types mirror this
 * around OSINatGrid and OSILatLon. Other pairs reach their target by chaining these steps through
 * temporary points, and height is copied unchanged at every step.
 */
using System.IO;
using System.Runtime.CompilerServices;

namespace ALVATIA.Grids.GPs
{
	public class GPConvert
	{
		/// <summary>
		/// If destPoint is null it is created with the source's grid type, so the overload chosen
		/// then converts between two points of the same type, which copies the source.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] public static void ConvertTo(ref IGP destPoint, IGP sourceGridPoint)
		{
			// On null the destination gets the source's GridType through GPFactory.Create, which
			// throws ArgumentException if no registered type reports that name.
			if (destPoint == null)
				destPoint = GPFactory.Create(sourceGridPoint.GridType);
			// Casting to dynamic makes the overload choice use the runtime types of both points,
			// not IGP. A pair with no overload in this class, such as an OSGB source and an OSI
			// destination, makes the binder throw RuntimeBinderException.
			var sourceCoordinate = (dynamic)sourceGridPoint;
			var targetCoordinate = (dynamic)destPoint;
			// Example: an OSGB source with an OSGBLatLon destination binds the OSGB-to-OSGBLatLon
			// overload, which goes through a temporary NatGridUK point.
			ConvertToSpecific(sourceCoordinate, targetCoordinate);
		}


		/// <summary>
		/// Two points of the same type: the destination takes the source's values.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] internal static void ConvertToSpecific<T>(T sourceCoordinate, T targetCoordinate) where T : IGP, IPersistObject<IGPElement>
		{
			// The source writes itself into memory and the destination reads the same bytes back,
			// so the copy holds exactly what CustomSaveToStream writes, for example version, type,
			// x, y and height for NatGridUK.
			using (var stream = new MemoryStream())
			{
				((IGP)sourceCoordinate).CustomSaveToStream(new BinaryWriter(stream));
				// Rewinds to the start. Left at the end after writing, the first ReadInt32 would
				// find no bytes and throw EndOfStreamException.
				stream.Position = 0;
				// Reading also checks the stored object type against the destination's, and the
				// two match here because both points are T.
				targetCoordinate.CustomLoadFromStream(new BinaryReader(stream));
			}
		}

		#region NatGridUK Converter

		/// <summary>
		/// Each overload is chosen only through the dynamic call in ConvertTo. It fills in the
		/// destination instance it is given.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] internal static void ConvertToSpecific(GPGrid_NatGridUK sourceCoordinate, GPGrid_OSGB targetCoordinate)
		{
			// Both grids hold the same x, y and height, so these carry over directly.
			targetCoordinate.xValue = sourceCoordinate.xValue;
			targetCoordinate.yValue = sourceCoordinate.yValue;
			targetCoordinate.heightValue = sourceCoordinate.heightValue;
			// The square name is recomputed from x and y, replacing whatever the destination held.
			targetCoordinate.squareNameValue = GPGeodesy.BritishSquare(sourceCoordinate.xValue, sourceCoordinate.yValue);
		}

		[MethodImpl(MethodImplOptions.NoInlining)] internal static void ConvertToSpecific(GPGrid_NatGridUK sourceCoordinate, GPGrid_OSGBLatLon targetCoordinate)
		{
			// Inverse projection with the NationalGrid parameters turns x and y into latitude and
			// longitude. No datum shift happens here; the WGS84 route adds it later, in the
			// OSGBLatLon-to-WGS84 step.
			GPGeodesy.FromGrid(GPGeodesy.NationalGrid, sourceCoordinate.xValue, sourceCoordinate.yValue, out double latitude, out double longitude);
			targetCoordinate.latitudeValue = latitude;
			targetCoordinate.longitudeValue = longitude;
			targetCoordinate.heightValue = sourceCoordinate.heightValue;
		}

		[MethodImpl(MethodImplOptions.NoInlining)] internal static void ConvertToSpecific(GPGrid_NatGridUK sourceCoordinate, GPGrid_WGS84 targetCoordinate)
		{
			// Two hops: projection to OSGB36 latitude/longitude, then the datum shift. The
			// temporary point is dropped afterwards.
			var via = new GPGrid_OSGBLatLon();
			ConvertToSpecific(sourceCoordinate, via);
			ConvertToSpecific(via, targetCoordinate);
		}

		#endregion

		#region OSGB Converter

		[MethodImpl(MethodImplOptions.NoInlining)] internal static void ConvertToSpecific(GPGrid_OSGB sourceCoordinate, GPGrid_NatGridUK targetCoordinate)
		{
			// The OSGB square name is dropped, since NatGridUK has no field for it.
			targetCoordinate.xValue = sourceCoordinate.xValue;
			targetCoordinate.yValue = sourceCoordinate.yValue;
			targetCoordinate.heightValue = sourceCoordinate.heightValue;
		}
		[MethodImpl(MethodImplOptions.NoInlining)] internal static void ConvertToSpecific(GPGrid_OSGB sourceCoordinate, GPGrid_OSGBLatLon targetCoordinate)
		{
			// Goes through NatGridUK, then projects. The OSGB square name plays no part.
			var via = new GPGrid_NatGridUK();
			ConvertToSpecific(sourceCoordinate, via);
			ConvertToSpecific(via, targetCoordinate);
		}

		[MethodImpl(MethodImplOptions.NoInlining)] internal static void ConvertToSpecific(GPGrid_OSGB sourceCoordinate, GPGrid_WGS84 targetCoordinate)
		{
			// Three hops in total: OSGB to NatGridUK here, then NatGridUK to WGS84, which goes
			// through OSGBLatLon before the datum shift.
			var via = new GPGrid_NatGridUK();
			ConvertToSpecific(sourceCoordinate, via);
			ConvertToSpecific(via, targetCoordinate);
		}


		#endregion

		#region OSGB_LatLon Converter

		[MethodImpl(MethodImplOptions.NoInlining)] internal static void ConvertToSpecific(GPGrid_OSGBLatLon sourceCoordinate, GPGrid_NatGridUK targetCoordinate)
		{
			// Forward projection with the NationalGrid parameters gives an easting and northing,
			// stored as x and y.
			GPGeodesy.ToGrid(GPGeodesy.NationalGrid, sourceCoordinate.latitudeValue, sourceCoordinate.longitudeValue, out double easting, out double northing);
			targetCoordinate.xValue = easting;
			targetCoordinate.yValue = northing;
			targetCoordinate.heightValue = sourceCoordinate.heightValue;
		}

		[MethodImpl(MethodImplOptions.NoInlining)] internal static void ConvertToSpecific(GPGrid_OSGBLatLon sourceCoordinate, GPGrid_OSGB targetCoordinate)
		{
			// Projects to NatGridUK first; that step's conversion to OSGB then derives the square
			// name.
			var via = new GPGrid_NatGridUK();
			ConvertToSpecific(sourceCoordinate, via);
			ConvertToSpecific(via, targetCoordinate);
		}
		[MethodImpl(MethodImplOptions.NoInlining)] internal static void ConvertToSpecific(GPGrid_OSGBLatLon sourceCoordinate, GPGrid_WGS84 targetCoordinate)
		{
			// Latitude and longitude are copied into locals because Shift rewrites them by
			// reference, which leaves the source point unchanged.
			double latitude = sourceCoordinate.latitudeValue, longitude = sourceCoordinate.longitudeValue;
			// Shifts from OSGB36 to WGS84. Height is copied as is, with no datum change applied to
			// it.
			GPGeodesy.Shift(GPGeodesy.OSGB36, GPGeodesy.WGS84, ref latitude, ref longitude);
			targetCoordinate.Latitude = latitude;
			targetCoordinate.Longitude = longitude;
			targetCoordinate.Height = sourceCoordinate.heightValue;
		}

		#endregion

		#region Wgs84 Converter

		/// <summary>
		/// Shifts back to OSGB36 latitude/longitude, then projects onto the grid.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] internal static void ConvertToSpecific(GPGrid_WGS84 sourceCoordinate, GPGrid_NatGridUK targetCoordinate)
		{
			var via = new GPGrid_OSGBLatLon();
			ConvertToSpecific(sourceCoordinate, via);
			ConvertToSpecific(via, targetCoordinate);
		}

		/// <summary>
		/// Three hops: the first call reaches NatGridUK through OSGBLatLon, then NatGridUK to OSGB
		/// adds the square name.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] internal static void ConvertToSpecific(GPGrid_WGS84 sourceCoordinate, GPGrid_OSGB targetCoordinate)
		{
			var via = new GPGrid_NatGridUK();
			ConvertToSpecific(sourceCoordinate, via);
			ConvertToSpecific(via, targetCoordinate);
		}
		[MethodImpl(MethodImplOptions.NoInlining)] internal static void ConvertToSpecific(GPGrid_WGS84 sourceCoordinate, GPGrid_OSGBLatLon targetCoordinate)
		{
			// Reads the Value of the WGS84 point's Latitude and Longitude into locals that Shift
			// rewrites by reference.
			double latitude = sourceCoordinate.Latitude.Value, longitude = sourceCoordinate.Longitude.Value;
			GPGeodesy.Shift(GPGeodesy.WGS84, GPGeodesy.OSGB36, ref latitude, ref longitude);
			targetCoordinate.latitudeValue = latitude;
			targetCoordinate.longitudeValue = longitude;
			targetCoordinate.heightValue = sourceCoordinate.Height;
		}

		#endregion

		#region OSINatGrid Converter

		/// <summary>
		/// Same pattern as the British grid: x, y and height are copied, and the square name comes
		/// from GPGeodesy.IrishSquare.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] internal static void ConvertToSpecific(GPGrid_OSINatGrid sourceCoordinate, GPGrid_OSI targetCoordinate)
		{
			targetCoordinate.xValue = sourceCoordinate.xValue;
			targetCoordinate.yValue = sourceCoordinate.yValue;
			targetCoordinate.heightValue = sourceCoordinate.heightValue;
			targetCoordinate.squareNameValue = GPGeodesy.IrishSquare(sourceCoordinate.xValue, sourceCoordinate.yValue);
		}

		[MethodImpl(MethodImplOptions.NoInlining)] internal static void ConvertToSpecific(GPGrid_OSINatGrid sourceCoordinate, GPGrid_OSILatLon targetCoordinate)
		{
			// Inverse projection with the IrishGrid parameters. The result stays on the Irish
			// datum until the OSILatLon-to-WGS84 step shifts it.
			GPGeodesy.FromGrid(GPGeodesy.IrishGrid, sourceCoordinate.xValue, sourceCoordinate.yValue, out double latitude, out double longitude);
			targetCoordinate.latitudeValue = latitude;
			targetCoordinate.longitudeValue = longitude;
			targetCoordinate.heightValue = sourceCoordinate.heightValue;
		}

		[MethodImpl(MethodImplOptions.NoInlining)] internal static void ConvertToSpecific(GPGrid_OSINatGrid sourceCoordinate, GPGrid_WGS84 targetCoordinate)
		{
			// Two hops: project to Irish latitude/longitude, then shift to WGS84.
			var via = new GPGrid_OSILatLon();
			ConvertToSpecific(sourceCoordinate, via);
			ConvertToSpecific(via, targetCoordinate);
		}

		#endregion

		#region OSI Converter

		/// <summary>
		/// The square name is dropped, while x, y and height carry over.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] internal static void ConvertToSpecific(GPGrid_OSI sourceCoordinate, GPGrid_OSINatGrid targetCoordinate)
		{
			targetCoordinate.xValue = sourceCoordinate.xValue;
			targetCoordinate.yValue = sourceCoordinate.yValue;
			targetCoordinate.heightValue = sourceCoordinate.heightValue;
		}
		[MethodImpl(MethodImplOptions.NoInlining)] internal static void ConvertToSpecific(GPGrid_OSI sourceCoordinate, GPGrid_OSILatLon targetCoordinate)
		{
			// Goes through OSINatGrid before projecting.
			var via = new GPGrid_OSINatGrid();
			ConvertToSpecific(sourceCoordinate, via);
			ConvertToSpecific(via, targetCoordinate);
		}

		[MethodImpl(MethodImplOptions.NoInlining)] internal static void ConvertToSpecific(GPGrid_OSI sourceCoordinate, GPGrid_WGS84 targetCoordinate)
		{
			// Three hops: OSI to OSINatGrid, then OSINatGrid to WGS84 through OSILatLon.
			var via = new GPGrid_OSINatGrid();
			ConvertToSpecific(sourceCoordinate, via);
			ConvertToSpecific(via, targetCoordinate);
		}


		#endregion  OSI Converter

		#region OSILatLon Converter

		[MethodImpl(MethodImplOptions.NoInlining)] internal static void ConvertToSpecific(GPGrid_OSILatLon sourceCoordinate, GPGrid_OSINatGrid targetCoordinate)
		{
			// Forward projection with the IrishGrid parameters, stored as x and y.
			GPGeodesy.ToGrid(GPGeodesy.IrishGrid, sourceCoordinate.latitudeValue, sourceCoordinate.longitudeValue, out double easting, out double northing);
			targetCoordinate.xValue = easting;
			targetCoordinate.yValue = northing;
			targetCoordinate.heightValue = sourceCoordinate.heightValue;
		}

		[MethodImpl(MethodImplOptions.NoInlining)] internal static void ConvertToSpecific(GPGrid_OSILatLon sourceCoordinate, GPGrid_OSI targetCoordinate)
		{
			// Projects to OSINatGrid, whose conversion to OSI then derives the square name.
			var via = new GPGrid_OSINatGrid();
			ConvertToSpecific(sourceCoordinate, via);
			ConvertToSpecific(via, targetCoordinate);
		}

		[MethodImpl(MethodImplOptions.NoInlining)] internal static void ConvertToSpecific(GPGrid_OSILatLon sourceCoordinate, GPGrid_WGS84 targetCoordinate)
		{
			// The locals hold the values that Shift rewrites by reference, moving them from the
			// Ireland datum to WGS84.
			double latitude = sourceCoordinate.latitudeValue, longitude = sourceCoordinate.longitudeValue;
			GPGeodesy.Shift(GPGeodesy.Ireland, GPGeodesy.WGS84, ref latitude, ref longitude);
			targetCoordinate.Latitude = latitude;
			targetCoordinate.Longitude = longitude;
			targetCoordinate.Height = sourceCoordinate.heightValue;
		}


		#endregion  OSILatLon Converter

		#region Wgs84 Converter

		/// <summary>
		/// Shifts to the Ireland datum first, then projects.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] internal static void ConvertToSpecific(GPGrid_WGS84 sourceCoordinate, GPGrid_OSINatGrid targetCoordinate)
		{
			var via = new GPGrid_OSILatLon();
			ConvertToSpecific(sourceCoordinate, via);
			ConvertToSpecific(via, targetCoordinate);
		}

		/// <summary>
		/// The first call reaches OSINatGrid through OSILatLon, and the last step adds the square
		/// name.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] internal static void ConvertToSpecific(GPGrid_WGS84 sourceCoordinate, GPGrid_OSI targetCoordinate)
		{
			var via = new GPGrid_OSINatGrid();
			ConvertToSpecific(sourceCoordinate, via);
			ConvertToSpecific(via, targetCoordinate);
		}

		[MethodImpl(MethodImplOptions.NoInlining)] internal static void ConvertToSpecific(GPGrid_WGS84 sourceCoordinate, GPGrid_OSILatLon targetCoordinate)
		{
			// The reverse of the OSILatLon-to-WGS84 shift. Height is copied unchanged.
			double latitude = sourceCoordinate.Latitude.Value, longitude = sourceCoordinate.Longitude.Value;
			GPGeodesy.Shift(GPGeodesy.WGS84, GPGeodesy.Ireland, ref latitude, ref longitude);
			targetCoordinate.latitudeValue = latitude;
			targetCoordinate.longitudeValue = longitude;
			targetCoordinate.heightValue = sourceCoordinate.Height;
		}


		#endregion
	}
}
