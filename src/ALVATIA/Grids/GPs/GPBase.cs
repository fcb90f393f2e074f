/*
 * Abstract base that stores the x, y and height values shared by every grid point and declares
 * what each concrete point must supply: type code, grid name, datum, equality, conversion and
 * stream handling. GPBaseProjection adds a fixed binary layout for projected points, and
 * GPBaseGeodesic only sets geodesic points apart.
 */
using System;
using System.IO;

namespace ALVATIA.Grids.GPs
{
	/// <summary>
	/// Contains the common indexing references for all the various GPs
	/// </summary>
    [Serializable]
    public abstract class GPBase : IGP, IPersistObject<IGPElement>
	{
		protected double height;
		protected double x;
		protected double y;

		public abstract int ObjType { get; }

		public virtual int ObjVersion
		{
			get { return 1; }
		}

		public abstract string        GridType { get; }
		public abstract enGridType    iGridType { get; }
		public abstract GPDatum       Datum();
		public abstract bool          Equals(IGP gp);
		public abstract bool          Equals(double x, double y, double height);
		public abstract IGP           ConvertToGeneric(ref IGP sourcePoint);
        public abstract IGPElement    Save();

        public int objTypeValue
        {
            get { return ObjType; }
        }

        public double heightValue
        {
            get { return height; }
            set { height = value; }
        }

        public double xValue
        {
            get { return x; }
            set { x = value; }
        }

        public double yValue
        {
            get { return y; }
            set { y = value; }
        }

        public abstract void CustomSaveToStream(BinaryWriter aWriter);
        public abstract void CustomLoadFromStream(BinaryReader aReader);

        /// <summary>
        /// Copies only x and y; height keeps whatever value it had.
        /// </summary>
        public virtual void CustomLoadFromStream(IGPElement igpElement)
        {
            x = igpElement.x;
            y = igpElement.y;
        }
		public abstract string       ToStringUnit();

		/// <summary>
		/// Copies all three stored values from another point; the ref parameter is never reassigned
		/// here.
		/// </summary>
		protected void CopyFrom(ref GPBase gp)
		{
			this.x = gp.x;
			this.y = gp.y;
			this.height = gp.height;
		}

        protected GPBase()
        { }
    }

    /// <summary>
    /// Used to separate out like GridPoints from ProjectionGridPoints
    /// </summary>
    [Serializable]
    public abstract class GPBaseProjection : GPBase
    {
        public GPBaseProjection() : base()
        { }

        /// <summary>
        /// The element is ignored, so x, y and height stay 0 until a load sets them.
        /// </summary>
        public GPBaseProjection(IGPElement igpElement) : base()
        { }

        public override void CustomLoadFromStream(BinaryReader aReader)
        {
            // Reads one leading integer into a discarded local, then x, y and height as doubles.
            int Version = aReader.ReadInt32();
            x = aReader.ReadDouble();
            y = aReader.ReadDouble();
            height = aReader.ReadDouble();
        }

        public override void CustomSaveToStream(BinaryWriter aWriter)
        {
            // Writes three Int32 values (type code, version and a constant 1) before the three
            // doubles, so each record takes 12 + 24 = 36 bytes.
            aWriter.Write(ObjType);
            aWriter.Write(ObjVersion);
            aWriter.Write(1);

            aWriter.Write(x);
            aWriter.Write(y);
            aWriter.Write(height);
        }
    }

    /// <summary>
    /// Used to separate out like GridPoints from GeodesicPoints
    /// </summary>
    public abstract class GPBaseGeodesic : GPBase
    {
        protected GPBaseGeodesic() : base()
        { }
    }
}
