using TelreTra.OGrids;

namespace OMN3.Map
{
    /// <summary>
    /// The rectangle of a map image: the area it shows on the tiles of a level of detail, and the
    /// size those tiles take on the image.
    /// </summary>
    public partial class MapRect
    {
        public MapRect(int levelOfDetail)
        {
            LevelOfDetail = levelOfDetail;
        }

        /// <summary>
        /// Where the area starts within its top left tile, and its size, in pixels of the level.
        /// </summary>
        public double Featured_Left { get; set; }
        public double Featured_Top { get; set; }
        public double Featured_Width { get; set; }
        public double Featured_Height { get; set; }

        /// <summary>
        /// The tiles of the area's corners, with the corners' latitude and longitude.
        /// </summary>
        public OPoint Real_TopLeft { get; set; }
        public OPoint Real_BottomRight { get; set; }

        public OPoint TopLeftTile { get; set; }

        /// <summary>
        /// The area's top left corner in tiles, with the fraction of the tile.
        /// </summary>
        public OPoint XXPoint { get; set; }

        /// <summary>
        /// The size a tile takes on the image.
        /// </summary>
        public (double width, double height) Tile_Rec { get; set; }

        /// <summary>
        /// The centre of the area.
        /// </summary>
        public OPoint OtherPoint { get; set; }
    }
}
