using System;
using System.IO;
using TelreTra.Find;
using System.Runtime.CompilerServices;

namespace TelreTra.Helpers
{
	/// <summary>
	/// Represent the Header of a Sorted File.
	/// </summary>
	public class SortedFileHeader
	{
		// Version 1 archivo binario sin header
		// Version 2 primeras 4 letras de cada nombre
		/// <summary>
		/// Indicate the last version supported.
		/// </summary>
		public const int LastVersion = 2;

		/// <summary>
		/// Written at the start of the file to identify the format.
		/// </summary>
		static readonly byte[] MagicNumber = {00, 02, 04, 15, 05, 18};

		private int mVersion;

		private int mNumPlaces;

		private SortedFileIndex[] mIndices;


		// Current version of the file
        public int Version
		{
			set
			{
			   mVersion = value;
			}
		}

		public int NumPlaces
		{
			set
			{
			    mNumPlaces = value;
			}
		}

		/// <summary>
		/// Index entries built by SortedFileIndex, each a four-letter prefix with an offset.
		/// </summary>
		public SortedFileIndex[] Indices
		{
			set
			{
                mIndices = value;
			}
		}
	}
}
