using System;
using System.IO;
using ALVATIA.Grids.GPs;

namespace ALVATIA.Grids
{
    /// <summary>
    /// Holds and handles all distances; It has a structure of distances.
    /// </summary>
	[Serializable]
	public class GD : IPersistObject<GDElement>
	{
		/// <summary>
		/// Unit factors and formats; the factors turn a distance or height given in another unit
		/// into metres.
		/// </summary>
		private const double KmPerMile        = 1.609344;
		private const double MetrePerFoot     = 0.3048;
		private const double MetrePerNauticalMile = 1852;
		private const string LongDistanceFormat = "###,##0.00";
		private const string ShortDistanceFormat = "###,##0";
		/// <summary>
		/// Sentinel meaning not yet calculated; both the distance and the height difference start
		/// with it.
		/// </summary>
		private const double UnknownDistance  = -9999.9;

		private GP gp0;
		private GP gp1;

		private double distance3D;
		// +ve is rising; -ve is falling
		private double heightDifference;
		private string NoHeightData;
		private int ObjType;
		private int ObjVersion;
		private double flatDistance;

		public GD()
		{
			heightDifference = UnknownDistance;
			distance3D = UnknownDistance;

			NoHeightData = "-";

			ObjType    =  (int)enObjType.objectGDS;
			ObjVersion = 1;
		}

        public GD(GDElement gdElement)
        {
            heightDifference = UnknownDistance;
            distance3D = UnknownDistance;

            NoHeightData = "-";

            ObjType = (int)enObjType.objectGDS;
            ObjVersion = 1;

            CustomLoadFromStream(gdElement);
        }

        /// <summary>
        /// The distance is given in the unit named and kept in metres.
        /// </summary>
        public GD(double distanceValue, GDDistanceUnit dUnit) : this()
        {
            switch (dUnit)
            {
                case GDDistanceUnit.Feet:
                    distance3D = distanceValue * MetrePerFoot;
                    break;
                case GDDistanceUnit.NauticalMiles:
                case GDDistanceUnit.NauticalMilesDecimal:
                    distance3D = distanceValue * MetrePerNauticalMile;
                    break;
                case GDDistanceUnit.Miles:
                    distance3D = distanceValue * KmPerMile * 1000;
                    break;
                case GDDistanceUnit.Kilometres:
                    distance3D = distanceValue * 1000;
                    break;
                default:
                    distance3D = distanceValue;
                    break;
            }
            heightDifference = 0;
        }

        /// <summary>
        /// The height is given in the unit named and kept in metres.
        /// </summary>
        public GD(double heightValue, GPHeightUnit hUnit) : this()
        {
            heightDifference = hUnit == GPHeightUnit.Foot ? heightValue * MetrePerFoot : heightValue;
            distance3D = 0;
        }

        /// <summary>
        /// Create distance object from 2 grid points
        /// </summary>
        /// <param name="gp0"></param>
        /// <param name="gp1"></param>
        public GD(GP gp0, GP gp1) : this ()
		{
			this.gp0 = gp0;
			this.gp1 = gp1;

			// Distance is only calculated when both points exist and are geodesic; otherwise both
			// values keep the sentinel.
			if (gp0 != null && gp1 != null && 
                gp0.iGridType == enGridType.geodesic && gp0.iGridType == gp1.iGridType)
			{
				// have both the end points; lets calculate distance
				CalculateDistance3D_AnyDatum();

				// This runs after the distance step and may overwrite the height difference it
				// set.
				CalculateHeightDifferenceNatGridUK();
			}
		}

        /// <summary>
        /// Create distance object from 3 grid points - W, A, B
        /// </summary>
        /// <param name="gp0"></param> is better use as Waypoint W
        /// <param name="lineStartGP"></param>
        /// <param name="lineEndGP"></param>
        public GD(GP gp0, GP lineStartGP, GP lineEndGP) : this ()
        {
            // The line start point is not stored, and nothing is calculated, so both values stay
            // at the sentinel.
            this.gp0 = gp0;
            this.gp1 = lineEndGP;

            distance3D = UnknownDistance;
            heightDifference = UnknownDistance;
        }

        public double GetFlatDistance
        {
            get
            {
                return flatDistance;
            }
            private set
            {
                flatDistance = value;
            }
        }

        public double GetDistance3D
		{
			get
			{
				return distance3D;
			}
		}

		public double GetHeightDifference
		{
			get
			{
				return heightDifference;
			}
		}

		/// <summary>
		/// Distance between two grid points that are on non square grids
		/// </summary>
		/// <param name="gp0"></param>
		/// <param name="gp1"></param>
		private void CalculateNonSquareGridFlatDistance(GP gp0, GP gp1)
		{
            double dx = gp1.xValue - gp0.xValue;
            double dy = gp1.yValue - gp0.yValue;
            GetFlatDistance = Math.Sqrt(dx * dx + dy * dy);
        }

        /// <summary>
        /// Calculate the Distance for the GDS
        /// </summary>
        private void CalculateDistance3D_AnyDatum()
		{
			if (gp0 == null || gp1 == null) 
                return;
            if (gp0.iGridType != enGridType.geodesic || gp0.iGridType != gp1.iGridType) 
                return;

            // If we are using a square grid so the conversion we should be using is a Distance
            if (gp0.IsSquareGrid || gp1.IsSquareGrid)
			{
				// This are all Euclidean grids and should all be using for flat distances
				CalculateNonSquareGridFlatDistance(gp0, gp1);

				// we have the result of the flat distance;
				distance3D = GetFlatDistance;
                heightDifference = 0.0;
			}
			else
			{
                // x and y are the Longitude and latitude

                double originLatRad = gp0.latitudeDegreesValue * Math.PI / 180;
                double destinationLatRad = gp1.latitudeDegreesValue * Math.PI / 180;
                // Haversine formula on a sphere of radius 6371000 metres; one degree of latitude
                // comes to about 111195 metres.
                double sinDiffLat = Math.Pow(Math.Sin(((destinationLatRad - originLatRad) / 2)), 2);


                double diffLong = (gp1.longitudeDegreesValue - gp0.longitudeDegreesValue) * Math.PI / 180;
                double sinDiffLong = Math.Pow(Math.Sin((diffLong / 2)), 2);

                double a = sinDiffLat + Math.Cos(originLatRad) * Math.Cos(destinationLatRad) * sinDiffLong;
                double c = 2 * Math.Atan2(Math.Sqrt(a), Math.Sqrt(1 - a));
                double r = 6371000;

                distance3D = c * r;

                if (gp0.objTypeValue == (int)enObjType.objectGP && gp1.objTypeValue == (int)enObjType.objectGP)
                {
                    heightDifference = gp1.height - gp0.height;
                    // The slope distance combines the surface arc with the rise, so 3000 metres of
                    // ground and 400 metres of climb give about 3026.6 metres.
                    distance3D = Math.Sqrt(Math.Pow(heightDifference, 2) + Math.Pow(distance3D, 2));
                }
            }
		}


		/// <summary>
		/// Calculates the height difference between 2 grid points
		/// </summary>
		private void CalculateHeightDifferenceNatGridUK()
		{
			// A height of exactly zero is treated as missing, so a point at sea level leaves the
			// earlier value in place.
			if (gp0.height != 0 && gp1.height != 0)
			{
                heightDifference = gp1.height - gp0.height;
            }
		}

        public void CustomSaveToStream(BinaryWriter aWriter)
        {
            #region Custom Writing
            aWriter.Write(ObjType);
            aWriter.Write(ObjVersion);
			// Reserved integer; the loader reads it and throws it away.
			aWriter.Write(1);

            // Writing Datums; a distance made from a value has no grid points and writes empty ones
            (gp0 ?? new GP()).CustomSaveToStream(aWriter);
            (gp1 ?? new GP()).CustomSaveToStream(aWriter);

            // Writing distances with heights
            aWriter.Write(distance3D);
            aWriter.Write(heightDifference);
            #endregion
        }

        public void CustomSaveToStream(GDElement gdElement)
        {
            gdElement.ObjType = ObjType;
            gdElement.Distance = distance3D;
            gdElement.Distance3D = distance3D;
        }

        public void CustomLoadFromStream(GDElement gdElement)
        {
        }

        public void CustomLoadFromStream(BinaryReader aReader)
        {
            // The loader reads type, version and a reserved integer, the two grid points, then the
            // two doubles, in the order the saver writes them.
            ObjType = aReader.ReadInt32();
            ObjVersion = aReader.ReadInt32();
            aReader.ReadInt32();

            gp0 = new GP(aReader);
            gp1 = new GP(aReader);
                        
            distance3D = aReader.ReadDouble();
            heightDifference = aReader.ReadDouble();
        }

        public string GridType
        {
            get
            {
                // Distance - so any of the gridpoints will do as they should be the same (in theory)
                return gp0.GridType;
            }
        }
    }
}
