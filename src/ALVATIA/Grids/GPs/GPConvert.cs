using System;
using System.Runtime.CompilerServices;

namespace ALVATIA.Grids.GPs
{
	/// <summary>
	/// Routes a conversion between grid point types by picking an overload of ConvertToSpecific
	/// from the runtime types of both points.
	/// </summary>
	public class GPConvert
	{
		/// <summary>
		/// If destPoint is null it is created with the source's grid type, so the overload chosen
		/// then converts between two points of the same type.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] public static void ConvertTo(ref IGP destPoint, IGP targetPoint)
		{
			if (destPoint == null)
				destPoint = GPFactory.Create(targetPoint.GridType);
			// Casting both points to dynamic makes overload resolution happen at run time on the
			// actual classes rather than on IGP.
			var sourceCoordinate = (dynamic)targetPoint;
			var targetCoordinate = (dynamic)destPoint;
			// A pair of types with no matching overload here fails at run time, not at compile
			// time.
			ConvertToSpecific(sourceCoordinate, ref targetCoordinate);
		}


		#region NatGridUK Converter

		/// <summary>
		/// Each overload is chosen only through the dynamic call in ConvertTo. Its target is passed
		/// by ref, so an overload may replace the destination instance.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] internal static void ConvertToSpecific(GPGrid_NatGridUK sourceCoordinate, ref GPGrid_OSGB targetCoordinate)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)] internal static void ConvertToSpecific(GPGrid_NatGridUK sourceCoordinate, ref GPGrid_OSGBLatLon targetCoordinate)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)] internal static void ConvertToSpecific(GPGrid_NatGridUK sourceCoordinate, ref GPGrid_WGS84 targetCoordinate)
		{
		}

		#endregion

		#region OSGB Converter

		[MethodImpl(MethodImplOptions.NoInlining)] internal static void ConvertToSpecific(GPGrid_OSGB sourceCoordinate, ref GPGrid_NatGridUK targetCoordinate)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)] internal static void ConvertToSpecific(GPGrid_OSGB sourceCoordinate, ref GPGrid_OSGBLatLon targetCoordinate)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)] internal static void ConvertToSpecific(GPGrid_OSGB sourceCoordinate, ref GPGrid_WGS84 targetCoordinate)
		{
		}


		#endregion

		#region OSGB_LatLon Converter

		[MethodImpl(MethodImplOptions.NoInlining)] internal static void ConvertToSpecific(GPGrid_OSGBLatLon sourceCoordinate, ref GPGrid_NatGridUK targetCoordinate)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)] internal static void ConvertToSpecific(GPGrid_OSGBLatLon sourceCoordinate, ref GPGrid_OSGB targetCoordinate)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)] internal static void ConvertToSpecific(GPGrid_OSGBLatLon sourceCoordinate, ref GPGrid_WGS84 targetCoordinate)
		{
		}

		#endregion

		#region Wgs84 Converter

		[MethodImpl(MethodImplOptions.NoInlining)] internal static void ConvertToSpecific(GPGrid_WGS84 sourceCoordinate, ref GPGrid_NatGridUK targetCoordinate)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)] internal static void ConvertToSpecific(GPGrid_WGS84 sourceCoordinate, ref GPGrid_OSGB targetCoordinate)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)] internal static void ConvertToSpecific(GPGrid_WGS84 sourceCoordinate, ref GPGrid_OSGBLatLon targetCoordinate)
		{
		}

		#endregion

		#region OSINatGrid Converter

		/// <summary>
		/// Irish grids convert among themselves and to WGS84. No overload here pairs an Irish grid
		/// with a British one.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] internal static void ConvertToSpecific(GPGrid_OSINatGrid sourceCoordinate, ref GPGrid_OSI targetCoordinate)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)] internal static void ConvertToSpecific(GPGrid_OSINatGrid sourceCoordinate, ref GPGrid_OSILatLon targetCoordinate)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)] internal static void ConvertToSpecific(GPGrid_OSINatGrid sourceCoordinate, ref GPGrid_WGS84 targetCoordinate)
		{
		}

		#endregion

		#region OSI Converter

		[MethodImpl(MethodImplOptions.NoInlining)] internal static void ConvertToSpecific(GPGrid_OSI sourceCoordinate, ref GPGrid_OSINatGrid targetCoordinate)
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)] internal static void ConvertToSpecific(GPGrid_OSI sourceCoordinate, ref GPGrid_OSILatLon targetCoordinate)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)] internal static void ConvertToSpecific(GPGrid_OSI sourceCoordinate, ref GPGrid_WGS84 targetCoordinate)
		{
		}


		#endregion  OSI Converter

		#region OSILatLon Converter

		[MethodImpl(MethodImplOptions.NoInlining)] internal static void ConvertToSpecific(GPGrid_OSILatLon sourceCoordinate, ref GPGrid_OSINatGrid targetCoordinate)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)] internal static void ConvertToSpecific(GPGrid_OSILatLon sourceCoordinate, ref GPGrid_OSI targetCoordinate)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)] internal static void ConvertToSpecific(GPGrid_OSILatLon sourceCoordinate, ref GPGrid_WGS84 targetCoordinate)
		{
		}


		#endregion  OSILatLon Converter

		#region Wgs84 Converter

		/// <summary>
		/// These overloads share the WGS84 source type with the ones above, and differ from them
		/// only by target type.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] internal static void ConvertToSpecific(GPGrid_WGS84 sourceCoordinate, ref GPGrid_OSINatGrid targetCoordinate)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)] internal static void ConvertToSpecific(GPGrid_WGS84 sourceCoordinate, ref GPGrid_OSI targetCoordinate)
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)] internal static void ConvertToSpecific(GPGrid_WGS84 sourceCoordinate, ref GPGrid_OSILatLon targetCoordinate)
		{
		}


		#endregion
	}
}
