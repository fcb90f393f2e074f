/*
 * A point on the British grid held as a square name plus x, y and height, with an optional text
 * form of the coordinates. The binary layout is version, object type, square name, x, y and
 * height. It is read back in that order, with height only for versions above 3. The square name
 * defaults to "TQ" and is replaced by the constructors that take one or by GPConvert when
 * converting from NatGridUK.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace ALVATIA.Grids.GPs
{
	[Serializable] public partial class GPGrid_OSGB : IGP, IPersistObject<IGPElement>
	{
		private readonly int objType = GPObjTypeList.enGPGrid_OSGB;
		private readonly string gridName = "OSGB36";
		private double height;
		private int ObjVersion = 4;
		private string squareName = "TQ";
		private string stringCoordinate;
		private double x;
		private double y;
		[MethodImpl(MethodImplOptions.NoInlining)] public GPGrid_OSGB()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)] public GPGrid_OSGB(IGPElement igpElement)
			: this()
		{
			IPersistObject<IGPElement> iElement = this;
			iElement.CustomLoadFromStream(igpElement);
		}

		[MethodImpl(MethodImplOptions.NoInlining)] public GPGrid_OSGB(string squareNameValue, double xValue, double yValue)
			: this()
		{
			this.x = xValue;
			this.y = yValue;
			this.squareName = squareNameValue;
		}

		[MethodImpl(MethodImplOptions.NoInlining)] public GPGrid_OSGB(string squareNameValue, double xValue, double yValue, double heightValue)
			: this()
		{
			this.x = xValue;
			this.y = yValue;
			this.squareName = squareNameValue;
			this.height = heightValue;
		}
		/// <summary>
		/// The text is stored as given, and x and y keep their defaults.
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)] public GPGrid_OSGB(string stringCoordinateValue)
			: this()
		{
			this.stringCoordinateValue = stringCoordinateValue;
		}

		[MethodImpl(MethodImplOptions.NoInlining)] public GPGrid_OSGB(string stringCoordinateValue, double heightValue)
			: this()
		{
			this.stringCoordinateValue = stringCoordinateValue;
			this.height = heightValue;
		}

		public string squareNameValue
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get => squareName;
			[MethodImpl(MethodImplOptions.NoInlining)] set => squareName = value;
		}

		public string stringCoordinateValue
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get => stringCoordinate;
			[MethodImpl(MethodImplOptions.NoInlining)] set => stringCoordinate = value;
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

		public int objTypeValue { [MethodImpl(MethodImplOptions.NoInlining)] get; } = GPObjTypeList.enGPGrid_OSGB;

		[MethodImpl(MethodImplOptions.NoInlining)] public void BuildCoordinateString()
		{
			// Each value is rounded to a whole number and padded to six digits: x 51409 and y
			// 13177 give "051409 013177".
			stringCoordinate = String.Format("{1} {2}", squareName, x.ToString("000000"), y.ToString("000000"));
		}

		[MethodImpl(MethodImplOptions.NoInlining)] public void AdjustCoordinateString()
		{
			// Same digits with no separator, so the example above gives "051409013177".
			stringCoordinate = String.Format("{1}{2}", squareName, x.ToString("000000"), y.ToString("000000"));
		}

		public string GridType { [MethodImpl(MethodImplOptions.NoInlining)] get; } = "OSGB";
		public enGridType iGridType { [MethodImpl(MethodImplOptions.NoInlining)] get; } = enGridType.enOSGB36;

		[MethodImpl(MethodImplOptions.NoInlining)] public void CustomSaveToStream(BinaryWriter aWriter)
		{
			aWriter.Write(ObjVersion);
			aWriter.Write(objTypeValue);
			// BinaryWriter writes the string with a length prefix. For "TQ" that is one length
			// byte plus two characters, making the whole record 35 bytes. A null square name makes
			// Write throw ArgumentNullException.
			aWriter.Write(this.squareName);
			aWriter.Write(x);
			aWriter.Write(y);
			aWriter.Write(height);
		}

		[MethodImpl(MethodImplOptions.NoInlining)] public void CustomLoadFromStream(BinaryReader aReader)
		{
			var thisVersion = aReader.ReadInt32();
			var objTypeValue = aReader.ReadInt32();
			this.squareName = aReader.ReadString();
			this.x = aReader.ReadDouble();
			this.y = aReader.ReadDouble();
			// Older records without height leave it unchanged.
			if (thisVersion > 3)
				this.height = aReader.ReadDouble();
			// Checked after reading, so on a mismatch the square name, x and y have already been
			// replaced.
			if (this.objTypeValue != objTypeValue) throw new Exception("Mis-read of GPGrid_OSGB object type");
		}

		[MethodImpl(MethodImplOptions.NoInlining)] void IPersistObject<IGPElement>.CustomLoadFromStream(IGPElement igpElement)
		{
			// The square name and height are left as they were.
			this.x = igpElement.x;
			this.y = igpElement.y;
		}
	}
}
