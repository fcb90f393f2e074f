using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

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
        public string Name { [MethodImpl(MethodImplOptions.NoInlining)] set { } }
		
        [XmlAttribute]
		public string Value { [MethodImpl(MethodImplOptions.NoInlining)] set { } }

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
		public string Name { [MethodImpl(MethodImplOptions.NoInlining)] set { } }

		[XmlAttribute]
		public double Lat { [MethodImpl(MethodImplOptions.NoInlining)] set { } }

		[XmlAttribute]
		public double Lon { [MethodImpl(MethodImplOptions.NoInlining)] set { } }

        public List<CustomColumn> CustomColumns { [MethodImpl(MethodImplOptions.NoInlining)] set { } }
	}
}
