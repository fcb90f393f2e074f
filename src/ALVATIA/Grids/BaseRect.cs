using System;
using System.IO;

namespace ALVATIA.Grids
{
    /// <summary>
    /// Rectangle held as bottom-left and top-right corners in radians; Left, Right, Top and Bottom
    /// only write into those two corners.
    /// </summary>
    public class BaseRect
    {

        public BasePoint bl;
        public BasePoint tr;
        private int version;


        public int _MapTypeZoomID { get; }

        public int Version
        {
            set
            {
                version = value;
            }
        }

        /// <summary>
        /// The parameterless constructor always uses map type zoom ID 15.
        /// </summary>
        public BaseRect()
        {
            bl = new BasePoint();
            tr = new BasePoint();
            bl.clear();
            tr.clear();
            _MapTypeZoomID = 15;
        }


        public BaseRect(int aMTZI)
        {
            bl = new BasePoint();
            tr = new BasePoint();
            bl.clear();
            tr.clear();
            _MapTypeZoomID = aMTZI;
        }

        /// <summary>
        /// The corners are stored by reference, not copied, and the zoom ID is taken from the
        /// bottom-left corner.
        /// </summary>
        public BaseRect(BasePoint aBL, BasePoint aTR)
        {
            this.bl = aBL;
            this.tr = aTR;
            this._MapTypeZoomID = aBL._MapTypeZoomID;
        }

        /// <summary>
        /// Constructor of a BaseRect from a centre point and dimension in metres (converted to radian dimensions on the BaseRect)
        /// </summary>
        /// <param name="aCentre"></param>
        /// <param name="aWidth"></param>
        /// <param name="aHeight"></param>
        public BaseRect(BasePoint aCentre, double aWidth, double aHeight)
        {
            BasePoint metreRD = new BasePoint();
            metreRD = BasePoint.convertLatLongToMetersRD(aCentre);

            BasePoint cBL, cTR;

            // The centre is turned into metres, offset by half the width and height, then turned
            // back, so a 200 by 100 metre box spans 100 metres either side of centre in x and 50
            // in y.
            cBL = BasePoint.convertMetersRDToLatLong(metreRD.x - (aWidth / 2), metreRD.y - (aHeight / 2));
            cTR = BasePoint.convertMetersRDToLatLong(metreRD.x + (aWidth / 2), metreRD.y + (aHeight / 2));

            // The corners are aligned to one zoom ID before the rectangle takes it from the
            // bottom-left corner.
            BasePoint.BLandTRadjustMTZI(ref cBL, ref cTR);

            bl = cBL;
            tr = cTR;
            this._MapTypeZoomID = cBL._MapTypeZoomID;
        }

        /// <summary>
        /// Save the rectangle
        /// </summary>
        /// <param name="w">BinaryWriter</param>
        public void save(BinaryWriter w)
        {
            // The version goes first; saveOld writes the same fields without it, so a reader must
            // know which layout it has.
            w.Write(version);
            w.Write(bl.latitudeRadians);
            w.Write(bl.longitudeRadians);
            w.Write(tr.latitudeRadians);
            w.Write(tr.longitudeRadians);
            w.Write(_MapTypeZoomID);
        }

        public void saveOld(BinaryWriter w)
        {
            w.Write(bl.latitudeRadians);
            w.Write(bl.longitudeRadians);
            w.Write(tr.latitudeRadians);
            w.Write(tr.longitudeRadians);
            w.Write(_MapTypeZoomID);
        }

        /// <summary>
        /// Load the object state
        /// </summary>
        /// <param name="r">BinaryReader</param>
        public void load(BinaryReader r)
        {
            Version = r.ReadInt32();
            bl.latitudeRadians = r.ReadDouble();
            bl.longitudeRadians = r.ReadDouble();
            tr.latitudeRadians = r.ReadDouble();
            tr.longitudeRadians = r.ReadDouble();
            // The zoom ID read here goes onto the bottom-left corner, not onto the rectangle's own
            // zoom ID, which has no setter.
            bl._MapTypeZoomID = r.ReadInt32();
        }

        public double Left
        { set { bl.longitudeRadians = value; } }

        public double Right
        { set { tr.longitudeRadians = value; } }

        public double Top
        { set { tr.latitudeRadians = value; } }

        public double Bottom
        { set { bl.latitudeRadians = value; } }

        /// <summary>
        /// Width and Height are absolute, so they stay positive if the corners are swapped.
        /// </summary>
        public double Width
        { get { return Math.Abs(bl.longitudeRadians - tr.longitudeRadians); } }

        public double Height
        { get { return Math.Abs(tr.latitudeRadians - bl.latitudeRadians); } }

        /// <summary>
        /// Moves both atTopRight and atBottomLeft coordinates based on the values passed to the method
        /// This is normally used to move the map based on a drag of a map.
        /// </summary>
        /// <param name="aX">Radian value</param>
        /// <param name="aY">Radian value</param>
        public void Move(double aX, double aY)
        {
            tr.longitudeRadians += aX;
            bl.longitudeRadians += aX;
            tr.latitudeRadians += aY;
            bl.latitudeRadians += aY;
        }

        /// <summary>
        /// Enlarges the rectangle by a ratio value.
        /// Traditionally this will work on a square projection.
        /// </summary>
        public void Enlarge(double aRatio)
        {
            // Each side grows by ratio times the span, so a ratio of 0.5 doubles the width and
            // height about the same centre.
            double dx = (tr.longitudeRadians - bl.longitudeRadians) * aRatio;
            double dy = (tr.latitudeRadians - bl.latitudeRadians) * aRatio;

            tr.longitudeRadians += dx;
            bl.longitudeRadians -= dx;
            tr.latitudeRadians += dy;
            bl.latitudeRadians -= dy;
        }
    }
}
