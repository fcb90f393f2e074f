using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using ALVATIA.Grids.GPs;
using TelreTra.Helpers;

namespace TelreTra.Find
{
	/// <summary>
	/// XmlSerializer needs a public parameterless constructor. Name and Value are written as XML
	/// attributes.
	/// </summary>
	[Serializable()]
	public class CustomColumn
	{
        string _name;
        string _value;

        [XmlAttribute]
        public string Name { [MethodImpl(MethodImplOptions.NoInlining)] get { return _name; } [MethodImpl(MethodImplOptions.NoInlining)] set { _name = value; } }
		
        [XmlAttribute]
		public string Value { [MethodImpl(MethodImplOptions.NoInlining)] get { return _value; } [MethodImpl(MethodImplOptions.NoInlining)] set { _value = value; } }

        /// <summary>
        /// Layout of the column when it is shown in the results grid.
        /// </summary>
        public string HeaderText { get; set; }

        public double Width { get; set; }

        public double MinimumWidth { get; set; }

        public bool AutoWidth { get; set; }

        public decimal WidthRatio { get; set; }

        public AutoSizeMode AutoSizeMode { get; set; }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CustomColumn()
        { }
	}

	// Could implement this to see if there are duplicates in a file, but not if the colums are different:
	// We could use a different hustle, but basically these will never go into a database
	// as the file is loaded and used from there.

	[Serializable()]
	public partial class Place : IEquatable<Place> 
	{
		string _name;
		double _lat;
		double _lon;
        List<CustomColumn> _customColumns;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Place() 
		{ }

		/// <summary>
		/// Lat and Lon are plain doubles, so they are serialized as written with no range check
		/// here.
		/// </summary>
		[XmlAttribute]
		public string Name { [MethodImpl(MethodImplOptions.NoInlining)] get { return _name; } [MethodImpl(MethodImplOptions.NoInlining)] set { _name = value; } }

		[XmlAttribute]
		public double Lat { [MethodImpl(MethodImplOptions.NoInlining)] get { return _lat; } [MethodImpl(MethodImplOptions.NoInlining)] set { _lat = value; } }

		[XmlAttribute]
		public double Lon { [MethodImpl(MethodImplOptions.NoInlining)] get { return _lon; } [MethodImpl(MethodImplOptions.NoInlining)] set { _lon = value; } }

        public List<CustomColumn> CustomColumns { [MethodImpl(MethodImplOptions.NoInlining)] get { return _customColumns; } [MethodImpl(MethodImplOptions.NoInlining)] set { _customColumns = value; } }

        /// <summary>
        /// The first word of the name with its accents folded: the sorted place file is indexed
        /// on its first four letters.
        /// </summary>
        [XmlIgnore]
        public string FirstName => CharHelper.FoldAccents(_name?.Split(' ')[0]);

        /// <summary>
        /// Position on the British National Grid; zero for a place without a position.
        /// </summary>
        [XmlIgnore]
        public GridCoordinate Coord
        {
            get
            {
                if (_lat == 0 && _lon == 0)
                    return new GridCoordinate();
                var grid = new GPGrid_NatGridUK();
                IGP target = grid;
                GPConvert.ConvertTo(ref target, new GPGrid_WGS84 { Latitude = _lat, Longitude = _lon });
                return new GridCoordinate(grid.xValue, grid.yValue);
            }
        }

        /// <summary>
        /// The place as a row of the results grid: Col1 to Col3 take the values of the custom
        /// columns of those names.
        /// </summary>
        public OMN3.ViewModels.RowPlace ToFindResult(int aIndex)
        {
            string Column(string aName) => _customColumns?.Find(c => c.Name == aName)?.Value;

            return new OMN3.ViewModels.RowPlace
            {
                Index = aIndex,
                Name = _name,
                Lat = _lat,
                Lon = _lon,
                Col1 = Column("Col1"),
                Col2 = Column("Col2"),
                Col3 = Column("Col3")
            };
        }

        /// <summary>
        /// Places are the same when name and position are; their columns are not compared.
        /// </summary>
        public bool Equals(Place other)
        {
            return other != null && _name == other._name && _lat == other._lat && _lon == other._lon;
        }

        public override bool Equals(object obj) => Equals(obj as Place);

        public override int GetHashCode() => HashCode.Combine(_name, _lat, _lon);
	}
}
