/*
 * A point on the British national grid held as x, y and height, with no square name. It writes
 * itself to a binary stream as version, object type, x, y and height, and reads the same layout
 * back. Older versions that lack height are accepted. It can also be filled from an IGPElement or
 * a grid reference string.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace ALVATIA.Grids.GPs
{
	[Serializable] public partial class GPGrid_NatGridUK : IGP, IPersistObject<IGPElement>, IPersistObject<string>
	{
		private readonly int objType = GPObjTypeList.enGPGrid_NatGridUK;
		private readonly string gridName = "NatGridUK";
		private IFormatProvider format;

		private double height;
		/// <summary>
		/// Written first to every stream; the reader uses it to decide whether a height follows.
		/// </summary>
		private int ObjVersion = 4;
		private double x;
		private double y;

		[MethodImpl(MethodImplOptions.NoInlining)] public GPGrid_NatGridUK()
		{
		}
		[MethodImpl(MethodImplOptions.NoInlining)] public GPGrid_NatGridUK(IGPElement igpElement)
			: this()
		{
			IPersistObject<IGPElement> iElement = this;
			iElement.CustomLoadFromStream(igpElement);
		}
		[MethodImpl(MethodImplOptions.NoInlining)] public GPGrid_NatGridUK(string aCords)
			: this()
		{
			IPersistObject<string> stringElement = this;
			stringElement.GrCustomLoadFromStream(aCords);
		}

		[MethodImpl(MethodImplOptions.NoInlining)] public GPGrid_NatGridUK(double xValue, double yValue)
			: this()
		{
			this.x = xValue;
			this.y = yValue;
		}
		[MethodImpl(MethodImplOptions.NoInlining)] public GPGrid_NatGridUK(double xValue, double yValue, double heightValue)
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
		public int objTypeValue { [MethodImpl(MethodImplOptions.NoInlining)] get; } = GPObjTypeList.enGPGrid_NatGridUK;
		public string GridType { [MethodImpl(MethodImplOptions.NoInlining)] get; } = "NatGridUK";
		public enGridType iGridType { [MethodImpl(MethodImplOptions.NoInlining)] get; } = enGridType.enNatGridUK;

		[MethodImpl(MethodImplOptions.NoInlining)] public void CustomSaveToStream(BinaryWriter aWriter)
		{
			// The record is 32 bytes: two Int32 values, then three doubles.
			aWriter.Write(ObjVersion);
			aWriter.Write(objTypeValue);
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
			// Streams from version 3 or lower end after y, so height keeps its current value
			// instead of being read.
			if (thisVersion > 3)
				this.height = aReader.ReadDouble();
			// The stored type is compared only after the fields are read, so a mismatched stream
			// has already overwritten x and y when this throws.
			if (this.objTypeValue != objTypeValue)
				throw new Exception("Mis-read of GPGrid_NatGridUK object type");
		}

		[MethodImpl(MethodImplOptions.NoInlining)] void IPersistObject<IGPElement>.CustomLoadFromStream(IGPElement igpElement)
		{
			// Only x and y are taken; height keeps its current value.
			this.x = igpElement.x;
			this.y = igpElement.y;
		}

		/// <summary>
		/// Reads a grid reference such as "TG 51409 13177".
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] void IPersistObject<string>.CustomLoadFromStream(string aCords)
		{
			// The parsed values go straight into the x and y fields, and height is not touched.
			GPGeodesy.ParseGridReference(aCords, 2, out x, out y);
		}
	}
}
