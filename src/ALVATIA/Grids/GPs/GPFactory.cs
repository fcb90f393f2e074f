/*
 * Makes empty points of a grid type chosen by name. Each registered point type has a GPFactory<T>
 * whose Build returns new T(). Create builds one point per entry until a point reports the
 * requested GridType. Types beyond the built-in list can be registered with AddType.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;


namespace ALVATIA.Grids.GPs
{
	public abstract partial class GPFactory
	{
		/// <summary>
		/// Keyed by point type. AddType adds entries here, and Dictionary.Add throws
		/// ArgumentException if that type is already present.
		/// </summary>
		private static readonly Dictionary<Type, GPFactory> typeDicts = new Dictionary<Type, GPFactory>
		{
			{typeof(GPGrid_OSGB), new GPFactory<GPGrid_OSGB>()},
			{typeof(GPGrid_OSGBLatLon), new GPFactory<GPGrid_OSGBLatLon>()},
			{typeof(GPGrid_OSI), new GPFactory<GPGrid_OSI>()},
			{typeof(GPGrid_OSINatGrid), new GPFactory<GPGrid_OSINatGrid>()},
			{typeof(GPGrid_OSILatLon), new GPFactory<GPGrid_OSILatLon>()},
			{typeof(GPGrid_NatGridUK), new GPFactory<GPGrid_NatGridUK>()},
			{typeof(GPGrid_WGS84), new GPFactory<GPGrid_WGS84>()},
			{typeof(GPGrid_Lambert93), new GPFactory<GPGrid_Lambert93>()},
		};
		private static readonly Dictionary<GPDatum, GPFactory> typeFromDatumDicts = new Dictionary<GPDatum, GPFactory>
		{
			{GPDatumList.enOSGB36, new GPFactory<GPGrid_OSGB>()},
			{GPDatumList.enOSGB36LatLon, new GPFactory<GPGrid_OSGBLatLon>()},
			{GPDatumList.enOSI65, new GPFactory<GPGrid_OSI>()},
			{GPDatumList.enTM75, new GPFactory<GPGrid_OSINatGrid>()},
			{GPDatumList.enNatGridUK, new GPFactory<GPGrid_NatGridUK>()},
			{GPDatumList.enWGS84_Utm3N, new GPFactory<GPGrid_WGS84>()},
		};

		[MethodImpl(MethodImplOptions.NoInlining)] public abstract IGP Build();
		[MethodImpl(MethodImplOptions.NoInlining)] public static void AddType<T>() where T : IGP, new() => typeDicts.Add(typeof(T), new GPFactory<T>());

		/// <summary>
		/// A new empty point of the registered type whose GridType is the one given.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] public static IGP Create(string gridType)
		{
			// A throwaway point is built for each entry checked, because GridType is read from an
			// instance. A name that no built point reports falls through to the exception below.
			foreach (var factory in typeDicts.Values)
			{
				var point = factory.Build();
				if (point.GridType == gridType)
					return point;
			}
			throw new ArgumentException("Unknown grid type " + gridType);
		}
	}
	public partial class GPFactory<T> : GPFactory where T : IGP, new()
	{
		[MethodImpl(MethodImplOptions.NoInlining)] public override IGP Build() => new T();
	}
}
