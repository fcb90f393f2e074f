/*
 * A latitude/longitude point on the OSGB36 datum with height, built from decimal degrees or from
 * degrees, minutes and seconds. Its binary form is version, object type, latitude, longitude and
 * height, and height is read back only from version 6 upward. The write-only xValue and yValue map
 * to longitude and latitude, so here x stands for longitude and y for latitude.
 */
using System;
using System.IO;
using System.Runtime.CompilerServices;

namespace ALVATIA.Grids.GPs
{
	[Serializable] public partial class GPGrid_OSGBLatLon : IGP, IPersistObject<IGPElement>
	{
		private const double PI = 3.141592653589793;
		private readonly string gridName = "OSGB36LatLon";
		private readonly int objType = GPObjTypeList.enGPGrid_OSGBLatLon;
		private double height;
		private double latitude;
		private double longitude;
		/// <summary>
		/// Version 6 marks records that carry height; the reader skips height for version 5 or
		/// lower.
		/// </summary>
		private int ObjVersion = 6;

		[MethodImpl(MethodImplOptions.NoInlining)] public GPGrid_OSGBLatLon()
		{
		}

		[MethodImpl(MethodImplOptions.NoInlining)] public GPGrid_OSGBLatLon(IGPElement igpElement)
			: this()
		{
			IPersistObject<IGPElement> iElement = this;
			iElement.CustomLoadFromStream(igpElement);
		}

		[MethodImpl(MethodImplOptions.NoInlining)] public GPGrid_OSGBLatLon(double latitudeValue, double longitudeValue)
			: this()
		{
			this.latitude = latitudeValue;
			this.longitude = longitudeValue;
		}

		[MethodImpl(MethodImplOptions.NoInlining)] public GPGrid_OSGBLatLon(double latitudeValue, double longitudeValue, double heightValue)
			: this()
		{
			latitude = latitudeValue;
			longitude = longitudeValue;
			height = heightValue;
		}

		[MethodImpl(MethodImplOptions.NoInlining)] public GPGrid_OSGBLatLon(double latDegree, double latMin, double latSec, double longDegree, double longMin, double longSec)
			: this()
		{
			// The sign comes from the degrees alone, and minutes and seconds always add to the
			// magnitude: -1°30'0" gives (1 + 0.5) * -1 = -1.5. A degree of zero therefore always
			// gives a positive value.
			this.latitude = (latDegree.Abs() + latMin / 60 + latSec / 3600) * (latDegree < 0 ? -1 : 1);
			this.longitude = (longDegree.Abs() + longMin / 60 + longSec / 3600) * (longDegree < 0 ? -1 : 1);
		}

		[MethodImpl(MethodImplOptions.NoInlining)] public GPGrid_OSGBLatLon(double latDegree, double latMin, double latSec, double longDegree, double longMin, double longSec, double heightValue)
			: this()
		{
			// Same conversion as the six-argument constructor, plus height.
			this.latitude = (latDegree.Abs() + latMin / 60 + latSec / 3600) * (latDegree < 0 ? -1 : 1);
			this.longitude = (longDegree.Abs() + longMin / 60 + longSec / 3600) * (longDegree < 0 ? -1 : 1);
			this.height = heightValue;
		}

		public double latitudeValue
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get => latitude;
			[MethodImpl(MethodImplOptions.NoInlining)] set => latitude = value;
		}

		public double longitudeValue
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get => longitude;
			[MethodImpl(MethodImplOptions.NoInlining)] set => longitude = value;
		}

		public double heightValue
		{
			[MethodImpl(MethodImplOptions.NoInlining)] get => height;
			[MethodImpl(MethodImplOptions.NoInlining)] set => height = value;
		}

		public double xValue
		{
			// Setter only: x is stored as longitude.
			[MethodImpl(MethodImplOptions.NoInlining)] set => longitude = value;
		}

		public double yValue
		{
			// Setter only: y is stored as latitude.
			[MethodImpl(MethodImplOptions.NoInlining)] set => latitude = value;
		}

		public string GridType { [MethodImpl(MethodImplOptions.NoInlining)] get; } = "OSGB36LatLon";
		public enGridType iGridType { [MethodImpl(MethodImplOptions.NoInlining)] get; } = enGridType.en_LatLongOSGB36;
		public int objTypeValue { [MethodImpl(MethodImplOptions.NoInlining)] get; } = GPObjTypeList.enGPGrid_OSGBLatLon;

		[MethodImpl(MethodImplOptions.NoInlining)] public void CustomSaveToStream(BinaryWriter aWriter)
		{
			aWriter.Write(ObjVersion);
			aWriter.Write(objTypeValue);
			// The record is 32 bytes: two Int32 values and three doubles.
			aWriter.Write(latitude);
			aWriter.Write(longitude);
			aWriter.Write(height);
		}

		[MethodImpl(MethodImplOptions.NoInlining)] public void CustomLoadFromStream(BinaryReader aReader)
		{
			var thisVersion = aReader.ReadInt32();
			var objTypeValue = aReader.ReadInt32();
			this.latitude = aReader.ReadDouble();
			this.longitude = aReader.ReadDouble();
			// Records from version 5 or lower end after longitude, leaving height as it was.
			if (thisVersion > 5)
				this.height = aReader.ReadDouble();
			// Checked after the fields are read, so on a mismatch latitude and longitude are
			// already replaced.
			if (this.objTypeValue != objTypeValue)
				throw new Exception("Mis-read of GPGrid_OSGBLatLon object type");
		}

		[MethodImpl(MethodImplOptions.NoInlining)] void IPersistObject<IGPElement>.CustomLoadFromStream(IGPElement igpElement)
		{
			// Takes the element's latitude and longitude; height is untouched.
			this.latitude = igpElement.latitude;
			this.longitude = igpElement.longitude;
		}
	}
}
