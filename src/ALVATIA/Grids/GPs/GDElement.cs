namespace ALVATIA.Grids.GPs
{
    /// <summary>
    /// The purpose of this class is to provide an interface between a GBB element and a GD instruction
    /// </summary>
    public class GDElement
    {
        /// <summary>
        /// The key names here are not used by the setters in this class.
        /// </summary>
        private const string OBJ_TYPE = "ObjType";
        private const string DISTANCE = "Distance";
        private const string DISTANCE_3D = "Distance3D";

        private int _ObjType;
        private double _Distance;
        private double _Distance3D;

        /// <summary>
        /// Write-only; nothing in this class reads the values back.
        /// </summary>
        public int ObjType { set => _ObjType = value; }
        public double Distance { set => _Distance = value; }
        public double Distance3D { set => _Distance3D = value; }

        public GDElement()
        { }
    }
}
