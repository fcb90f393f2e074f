/*
 * A Lambert 93 projected point whose x, y and height come from its GPBaseProjection base. To
 * convert any point, it first brings the point to a WGS84 geodesic point and then projects it. It
 * can also save itself to a GPElement and print itself in whole units.
 */
using System;
using System.Runtime.CompilerServices;

namespace ALVATIA.Grids.GPs
{
	[Serializable] public class GPGrid_Lambert93 : GPBaseProjection
	{
		public override int ObjType { [MethodImpl(MethodImplOptions.NoInlining)] get; } = GPObjTypeList.enGPGrid_Lambert93;
		public override string GridType { [MethodImpl(MethodImplOptions.NoInlining)] get; } = "Lambert93";
		public override enGridType iGridType { [MethodImpl(MethodImplOptions.NoInlining)] get; } = enGridType.enLambert93;
		[MethodImpl(MethodImplOptions.NoInlining)] public GPGrid_Lambert93()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)] public GPGrid_Lambert93(IGPElement igpElement)
			: this()
		{
			IPersistObject<IGPElement> iElement = this;
			iElement.CustomLoadFromStream(igpElement);
		}

		[MethodImpl(MethodImplOptions.NoInlining)] public GPGrid_Lambert93(double xValue, double yValue)
			: this()
		{
			this.x = xValue;
			this.y = yValue;
		}

		/// <summary>
		/// Lambert 93 is on RGF93, which is taken as WGS84.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] public override GPDatum Datum() => GPDatum.nWGS84;

		/// <summary>
		/// Exact double comparison of x, y and height; any other point type gives false.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] public override bool Equals(IGP gp) =>
			gp is GPGrid_Lambert93 other && Equals(other.x, other.y, other.height);

		[MethodImpl(MethodImplOptions.NoInlining)] public override bool Equals(double x, double y, double height) =>
			this.x == x && this.y == y && this.height == height;

		[MethodImpl(MethodImplOptions.NoInlining)] public override IGP ConvertToGeneric(ref IGP sourcePoint)
		{
			// The source is first converted to a WGS84 geodesic point, and its yValue and xValue
			// are then passed to ToLambert93 in that order.
			var geodesic = (GPGeodesic)new GPGeodesic(GPDatum.nWGS84).ConvertToGeneric(ref sourcePoint);
			GPGeodesy.ToLambert93(geodesic.yValue, geodesic.xValue, out double easting, out double northing);
			// Height carries over from the geodesic point.
			return new GPGrid_Lambert93(easting, northing) { heightValue = geodesic.heightValue };
		}

		/// <summary>
		/// Only the grid type, x and y are set; height is not part of the element.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] public override IGPElement Save() => new GPElement { grid = iGridType, x = x, y = y };

		/// <summary>
		/// Each value is rounded to a whole number: x 652469.4 and y 6862035.2 give "652469E
		/// 6862035N".
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] public override string ToStringUnit() => $"{x:0}E {y:0}N";
	}
}
