/*
 * Wraps a single coordinate object, which the setter restricts to a geodesic, OSGB or UTM point,
 * and exposes it through one type. Constructors choose the concrete coordinate from a datum, a
 * grid element or a binary record. The value properties forward to that coordinate, and latitude
 * and longitude come from a WGS84 geodesic conversion when the point is on another grid. ConvertTo
 * swaps the held coordinate for one on another datum, and the stream methods write a three-integer
 * header followed by the coordinate's own record.
 */
using System;
using System.IO;

namespace ALVATIA.Grids.GPs
{
    /// <summary>
    /// Defines the classes that are associated with Grid Points
    /// 
    /// </summary>
    [Serializable]
    public partial class GP : IGP, IPersistObject<IGPElement>
    {
        private const double MetrePerFoot = 0.3048;
        private const string HeightFormat = "###,##0.##";

        private IGP iGridPointCoordinate;

        private int ObjVersion;
        private readonly int Version;

        #region Constructors
        public GP()
        {
            Version = 2;
        }

        /// <summary>
        /// Sometimes needed for the DataLayers reading the files off the disk
        /// File I/O - UI Level
        /// </summary>
        /// <param name="aReader"></param>
        public GP(BinaryReader aReader) : base()
        {
            // Reads the three-integer header and then a coordinate record; a GB or unrecognised
            // type code leaves the point with no coordinate.
            CustomLoadFromStream(aReader);
        }

        public GP(IGP coordinatePoint) : this()
        {
            this.coordinatePoint = coordinatePoint;
        }

        /// <summary>
        /// Logic Layer
        /// </summary>
        /// <param name="igpElement"></param>
        public GP(IGPElement igpElement) : this()
        {
            // Any grid type other than geodesic takes the UTM branch, with the hemisphere worked
            // out from the element's x value.
            switch (igpElement.grid)
            {
                case enGridType.geodesic:
                    // The element holds no height, so the point is at height 0.
                    coordinatePoint = new GPGeodesic(igpElement.latitude, igpElement.longitude, 0);
                    break;
                
                default:
                case enGridType.UTM:
                        coordinatePoint = new GPUTM(igpElement.x, igpElement.y, GPUTM.HemisphereValue(igpElement.x));
                    break;
            }
        }

        /// <summary>
        /// Logic Layer
        /// </summary>
        /// <param name="aDatum"></param>
        public GP(GPDatum aDatum) : this()
        {
            GPByDatum(aDatum);
        }

        /// <summary>
        /// Logic Layer
        /// </summary>
        /// <param name="aDatum"></param>
        /// <param name="aXcoordinate"></param>
        /// <param name="aYcoordinate"></param>
        public GP(GPDatum aDatum, double aXcoordinate, double aYcoordinate) : this()
        {
            GPByDatumXY(aDatum, aXcoordinate, aYcoordinate);
        }
        #endregion

        // Important to note that there is an alias variable that is hidden here which can be one of three coordinates
        // GPGeodesic GPnGeodesic
        // GPOSGB GPnNatGridUK
        // GPUTM GPnUTM

        public bool IsSquareGrid
        {
            get
            {
                // Delegates to a static test on GPUTM, which is handed the held coordinate
                // whatever its concrete type.
                return GPUTM.IsSquareGrid(this.iGridPointCoordinate);
            }
        }
        
        public IGP coordinatePoint
        {
            set
            {
                // Only these three concrete types are accepted; a null value fails every is test
                // and throws as well, so this setter never stores null.
                if (value is GPGeodesic || value is GPOSGB || value is GPUTM)
                {
                    iGridPointCoordinate = value;
                }
                else
                {
                    throw new Exception("Problem with GP assignment normally means you are using the wrong GP to assign the coordinates");
                }
            }
        }

        private void GPByDatum(GPDatum aDatum)
        {
            // A datum-only point starts at the chosen type's default position: OSGB and UTM points
            // are created at (0, 0), and ETRS89 or any unlisted datum becomes UTM.
            switch (aDatum)
            {
                // WGS72 maps to geodesic here, as in GPByDatumXY and ConvertTo.
                case GPDatum.nWGS72:
                case GPDatum.nWGS84:
                    coordinatePoint = new GPGeodesic(aDatum);
                    break;
                case GPDatum.nOSGB36:
                    coordinatePoint = new GPOSGB(aDatum, 0, 0);
                    break;
                case GPDatum.nETRS89:
                default:
                    coordinatePoint = new GPUTM(aDatum, 0, 0);
                    break;
            }
        }

        private void GPByDatumXY(GPDatum aDatum, double aXcoordinate, double aYcoordinate)
        {
            // Same datum-to-type mapping as GPByDatum, with x and y passed straight to the chosen
            // type's constructor.
            switch (aDatum)
            {
                case GPDatum.nWGS72:
                case GPDatum.nWGS84:
                    coordinatePoint = new GPGeodesic(aDatum, aXcoordinate, aYcoordinate);
                    break;
        
                case GPDatum.nOSGB36:
                    coordinatePoint = new GPOSGB(aDatum, aXcoordinate, aYcoordinate);
                    break;
                
                case GPDatum.nETRS89:
                default:
                    coordinatePoint = new GPUTM(aDatum, aXcoordinate, aYcoordinate);
                    break;
            }
        }

        private void GPByDatumXYHeight(GPDatum aDatum, double aXcoordinate, double aYcoordinate, double aHeightcoordinate)
        {
            switch (aDatum)
            {
                case GPDatum.nWGS72:
                case GPDatum.nWGS84:
                    coordinatePoint = new GPGeodesic(aDatum, aXcoordinate, aYcoordinate, aHeightcoordinate);
                    break;
                case GPDatum.nOSGB36:
                    coordinatePoint = new GPOSGB(aDatum, aXcoordinate, aYcoordinate, aHeightcoordinate);
                    break;
                case GPDatum.nETRS89:
                default:
                    coordinatePoint = new GPUTM(aDatum, aXcoordinate, aYcoordinate);
                    break;
            }
        }

        /// <summary>
        /// Conversion Methhods
        /// </summary>
        /// <param name="aDatum"></param>
        public void ConvertTo(GPDatum aDatum)
        {
            // Each branch builds a throwaway point of the target type and lets its
            // ConvertToGeneric produce the replacement, passing the held coordinate by ref so the
            // converter may also touch it. Only the geodesic branch skips the work when the point
            // already has the target type; OSGB and UTM targets are converted on every call.
            switch (aDatum)
            {
                case GPDatum.nWGS72:
                case GPDatum.nWGS84:
                    if (!(iGridPointCoordinate is GPGeodesic))
                        iGridPointCoordinate = new GPGeodesic(aDatum).ConvertToGeneric(ref iGridPointCoordinate);
                    break;
                case GPDatum.nOSGB36:
                    iGridPointCoordinate = new GPOSGB(aDatum, 0, 0).ConvertToGeneric(ref iGridPointCoordinate);
                    break;
                case GPDatum.nETRS89:
                default:
                    iGridPointCoordinate = new GPUTM(aDatum).ConvertToGeneric(ref iGridPointCoordinate);
                    break;
            }
        }

        public void ConvertTo(GP ConversionTargetPoint)
        {
            // Only the target's datum is used; its coordinate values play no part.
            ConvertTo(ConversionTargetPoint.Datum());
        }

        public GPDatum Datum()
        {
            return ((GPBase)iGridPointCoordinate).Datum();
        }

        #region Properties
        public string GridType
        {
            get
            {
                return iGridPointCoordinate.GridType;
            }
        }

        public enGridType iGridType
        {
            get
            {
                return iGridPointCoordinate.iGridType;
            }
        }

        public double heightValue
        {
            get
            {
                // The getters read through the GPBase view while the setters write through IGP;
                // both reach the same stored coordinate.
                return ((GPBase)iGridPointCoordinate).heightValue;
            }
            set
            {
                iGridPointCoordinate.heightValue = value;
            }
        }

        public double xValue
        {
            get
            {
                return ((GPBase)iGridPointCoordinate).xValue;
            }
            set
            {
                iGridPointCoordinate.xValue = value;
            }
        }

        public double yValue
        {
            get
            {
                return ((GPBase)iGridPointCoordinate).yValue;
            }
            set
            {
                iGridPointCoordinate.yValue = value;
            }
        }

        public int objTypeValue
        {
            get
            {
                return iGridPointCoordinate.objTypeValue;
            }
        }

        public double latitudeDegreesValue
        {
            get
            {
                // For a geodesic coordinate, y holds latitude and x longitude in degrees; for any
                // other grid each call converts afresh, so reading latitude and then longitude
                // runs two conversions.
                return Geodesic().yValue;
            }
        }

        public double longitudeDegreesValue
        {
            get
            {
                return Geodesic().xValue;
            }
        }

        public double height
        {
            get
            {
                return heightValue;
            }
        }

        private GPBase Geodesic()
        {
            // A geodesic coordinate is returned as it is, so callers get the live object; any
            // other grid is converted to a new WGS84 geodesic point, with the field passed by ref
            // to ConvertToGeneric.
            return (GPBase)(iGridPointCoordinate is GPGeodesic ? iGridPointCoordinate : new GPGeodesic(GPDatum.nWGS84).ConvertToGeneric(ref iGridPointCoordinate));
        }
        #endregion

        #region Load and Save Handling - File I/O
        public void CustomSaveToStream(BinaryWriter aWriter)
        {
            if (aWriter == null)
                return;

            // Creating the stream - to save the GridPoint Type Data; a point with no coordinate is
            // written as a GB, which the loader reads back as one with none
            aWriter.Write(iGridPointCoordinate?.objTypeValue ?? (int)enObjType.objectGB);
            // The header is objType, ObjVersion and Version, each an Int32, which
            // CustomLoadFromStream reads back in that order before the coordinate's record.
            aWriter.Write(ObjVersion);
            aWriter.Write(Version);

            // Save the state of the object
            if (iGridPointCoordinate != null)
                iGridPointCoordinate.CustomSaveToStream(aWriter);
        }

        public void CustomLoadFromStream(IGPElement igpElement)
        {
            // Builds a temporary GP from the element only to take its coordinate, so the
            // element-to-type mapping lives in one constructor.
            coordinatePoint = new GP(igpElement).iGridPointCoordinate;
        }

        public void CustomLoadFromStream(BinaryReader aReader)
        {
            if (aReader == null)
                return;
            
            int objType = aReader.ReadInt32();
            ObjVersion = aReader.ReadInt32();
            // Read into a local that shadows the readonly field, so the stored version is only
            // skipped over in the stream.
            int Version = aReader.ReadInt32();

            // Load the state of the object
            switch (objType)
            {
                // The default case shares the GB case: an unrecognised type code returns with no
                // coordinate and reads no further bytes.
                default:
                case (int)enObjType.objectGB:
                    return;

                // The CG and CP codes of one grid load the same way; the concrete type's reader
                // constructor consumes the rest of the record.
                case (int)enObjType.objectGPGeodesicCG:
                case (int)enObjType.objectGPGeodesicCP:
                    coordinatePoint = new GPGeodesic(aReader);
                    return;
                case (int)enObjType.objectGPOSGBCG:
                case (int)enObjType.objectGPOSGBCP:
                    coordinatePoint = new GPOSGB(aReader);
                    return;
                case (int)enObjType.objectGPUTMCG:
                case (int)enObjType.objectGPUTMCP:
                    coordinatePoint = new GPUTM(aReader);
                    return;
            }
        }
        #endregion
    }
}
