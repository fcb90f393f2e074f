using System.IO;

namespace ALVATIA.Grids
{
    /// <summary>
    /// Plain x and y coordinate pair.
    /// </summary>
    public class Point
    {
        private double _x;
        private double _y;

        public double x
        {
            set { }
        }

        public double y
        {
            set { }
        }

        public Point()
        {
        }

        public Point(double aX, double aY)
        {
        }
    }

    /// <summary>
    /// Grid point for a map tile, tagged with a map type id and load and error state.
    /// </summary>
    public class BasePoint
    {
        private double _x;
        private double _y;

        private bool _isLoaded, _isInError;
        private int _mapTypeId;

        public int _MapTypeId
        {
            set { }
        }

        public double x
        {
            set { }
        }

        public double y
        {
            set { }
        }

        public bool IsLoaded
        {
            set { }
        }

        public bool IsInError
        {
            set { }
        }

        public BasePoint()
        {
        }

        public BasePoint(int aMTZI)
        {
        }

        /// <summary>
        /// The third argument is the map type id stored with the point.
        /// </summary>
        public BasePoint(double aX, double aY, int aMapTypeZoomID)
        {
        }

        /// <summary>
        /// Save and Load must read and write the same fields in the same order, or stored grids
        /// will not load back.
        /// </summary>
        public virtual void Save(BinaryWriter w)
        {
        }

        public virtual void Load(BinaryReader r)
        {
        }
    }
}
