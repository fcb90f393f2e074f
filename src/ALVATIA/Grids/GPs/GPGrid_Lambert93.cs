using System;
using System.Resources;
using System.Runtime.CompilerServices;

namespace ALVATIA.Grids.GPs
{
	/// <summary>
	/// Point on the Lambert93 grid. Its type id, grid name and enum come from its overrides of the
	/// GPBaseProjection members.
	/// </summary>
	[Serializable] public class GPGrid_Lambert93 : GPBaseProjection
	{
		public override int ObjType { [MethodImpl(MethodImplOptions.NoInlining)] get; } = GPObjTypeList.enGPGrid_Lambert93;
		public override string GridType { [MethodImpl(MethodImplOptions.NoInlining)] get; } = "Lambert93";
		public override enGridType iGridType { [MethodImpl(MethodImplOptions.NoInlining)] get; } = enGridType.enLambert93;
		[MethodImpl(MethodImplOptions.NoInlining)] public GPGrid_Lambert93()
		{
		}

		/// <summary>
		/// Fills the point from a stored element through the explicit IPersistObject
		/// implementation, which the cast reaches.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] public GPGrid_Lambert93(IGPElement igpElement)
			: this()
		{
			IPersistObject<IGPElement> iElement = this;
			iElement.CustomLoadFromStream(igpElement);
		}

		/// <summary>
		/// The values are stored in the x and y fields inherited from the base class.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] public GPGrid_Lambert93(double xValue, double yValue)
			: this()
		{
			this.x = xValue;
			this.y = yValue;
		}
	}
}
