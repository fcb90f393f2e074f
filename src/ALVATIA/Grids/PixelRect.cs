/*
 * Rectangle whose corners are PixelPoints held in the same radian fields BaseRect uses; TR and BL
 * cast the stored corners, so they work only while those corners are PixelPoints. TL and BR are
 * built on demand from one corner's longitude and the other's latitude, carrying bl's zoom ID.
 */
using TelreTra.Grids;

namespace ALVATIA.Grids
{
    public class PixelRect : BaseRect
    {
        public PixelRect()
        {
            // The implicit base() call has already set _MapTypeZoomID to 15 and created cleared
            // BasePoints, which these two lines replace.
            bl = new PixelPoint();
            tr = new PixelPoint();
        }

        public PixelRect(PixelPoint aBL, PixelPoint aTR) : base(aBL, aTR)
        { }

        public PixelRect(PixelPoint aCentre, double aWidth, double aHeight) : base(aCentre, aWidth, aHeight)
        { }

        public PixelRect(MapTileRect aMapTileRect)
        {
            bl = new PixelPoint((MapTilePoint)aMapTileRect.bl);
            tr = new PixelPoint((MapTilePoint)aMapTileRect.tr);
        }

        

        public PixelPoint TR
        { get { return (PixelPoint)tr; } }
        public PixelPoint BL
        { get { return (PixelPoint)bl; } }
        public PixelPoint TL
        { get { return new PixelPoint(tr.longitudeRadians, bl.latitudeRadians, bl._MapTypeZoomID); } }
        public PixelPoint BR
        { get { return new PixelPoint(bl.longitudeRadians, tr.latitudeRadians, bl._MapTypeZoomID); } }


    }

}
