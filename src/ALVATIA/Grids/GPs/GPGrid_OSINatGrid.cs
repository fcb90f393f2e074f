/*
 * A point on the Irish national grid held as x, y and height, with no square name. Its binary
 * record is version, object type, x, y and height, with height read only above version 3. It can
 * also be filled from an IGPElement or from a grid reference string.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace ALVATIA.Grids.GPs
{
	[Serializable] public partial class GPGrid_OSINatGrid : IGP, IPersistObject<IGPElement>, IPersistObject<string>
	{
		private readonly int objType = GPObjTypeList.enGPGrid_OSINatGrid;
		private readonly string gridName = "NatGridOSI";
		private double height;
		/// <summary>
		/// Written first, and read back to decide whether a height follows.
		/// </summary>
		private int ObjVersion = 4;
		private double x;
		private double y;
		[MethodImpl(MethodImplOptions.NoInlining)] public GPGrid_OSINatGrid()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)] public GPGrid_OSINatGrid(IGPElement igpElement)
			: this()
		{
			IPersistObject<IGPElement> iElement = this;
			iElement.CustomLoadFromStream(igpElement);
		}

		[MethodImpl(MethodImplOptions.NoInlining)] public GPGrid_OSINatGrid(string aCords)
			: this()
		{
			IPersistObject<string> stringElement = this;
			stringElement.GrCustomLoadFromStream(aCords);
		}

		[MethodImpl(MethodImplOptions.NoInlining)] public GPGrid_OSINatGrid(double xValue, double yValue)
			: this()
		{
			this.x = xValue;
			this.y = yValue;
		}

		[MethodImpl(MethodImplOptions.NoInlining)] public GPGrid_OSINatGrid(double xValue, double yValue, double heightValue)
			: this()
		{
			this.x = xValue;
			this.y = yValue;
			this.height = heightValue;
		}

		public double xValue
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get => x;
			[MethodImpl(MethodImplOptions.NoInlining)] set => x = value;
		}

		public double yValue
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get => y;
			[MethodImpl(MethodImplOptions.NoInlining)] set => y = value;
		}

		public double heightValue
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get => height;
			[MethodImpl(MethodImplOptions.NoInlining)] set => height = value;
		}

		public int objTypeValue { [MethodImpl(MethodImplOptions.NoInlining)] get; } = GPObjTypeList.enGPGrid_OSINatGrid;
		public string GridType { [MethodImpl(MethodImplOptions.NoInlining)] get; } = "NatGridOSI";
		public enGridType iGridType { [MethodImpl(MethodImplOptions.NoInlining)] get; } = enGridType.enTM75;

		[MethodImpl(MethodImplOptions.NoInlining)] public void CustomSaveToStream(BinaryWriter aWriter)
		{
			aWriter.Write(ObjVersion);
			aWriter.Write(objTypeValue);
			// After the two Int32 headers come three doubles, 32 bytes in all.
			aWriter.Write(x);
			aWriter.Write(y);
			aWriter.Write(height);
		}

		[MethodImpl(MethodImplOptions.NoInlining)] public void CustomLoadFromStream(BinaryReader aReader)
		{
			var thisVersion = aReader.ReadInt32();
			var objTypeValue = aReader.ReadInt32();
			this.x = aReader.ReadDouble();
			this.y = aReader.ReadDouble();
			// Version 3 or lower has no height, so height keeps its current value.
			if (thisVersion > 3)
				this.height = aReader.ReadDouble();
			// Compared only after the reads, so a wrong-type stream has already replaced x and y
			// when this throws.
			if (this.objTypeValue != objTypeValue)
				throw new Exception("Mis-read of GPGrid_OSINatGrid object type");
		}

		[MethodImpl(MethodImplOptions.NoInlining)] void IPersistObject<IGPElement>.CustomLoadFromStream(IGPElement igpElement)
		{
			// x and y come from the element, and height is left as it was.
			this.x = igpElement.x;
			this.y = igpElement.y;
		}

		/// <summary>
		/// Reads a grid reference such as "O 15904 34671".
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] void IPersistObject<string>.CustomLoadFromStream(string aCords)
		{
			// The parsed values are written directly into x and y, and height is not changed.
			GPGeodesy.ParseGridReference(aCords, 1, out x, out y);
		}
	}
}
