using System;
using System.IO;
using System.Linq;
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
			get { return mVersion; }
			set
			{
			   mVersion = value;
			}
		}

		public int NumPlaces
		{
			get { return mNumPlaces; }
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
			get { return mIndices; }
			set
			{
                mIndices = value;
			}
		}

		/// <summary>
		/// Writes the magic number, the version, the number of places and the index entries, each
		/// entry after one byte with the length of its prefix.
		/// </summary>
		internal void WriteToStream(BinaryWriter writer)
		{
			writer.Write(MagicNumber);
			writer.Write(mVersion);
			writer.Write(mNumPlaces);
			writer.Write(mIndices.Length);
			foreach (var index in mIndices)
			{
				writer.Write((byte)index.FourFirstCharacters.Length);
				index.WriteToStream(writer);
			}
		}

		/// <exception cref="InvalidDataException">The stream does not start with the magic number.</exception>
		internal static SortedFileHeader ReadFromStream(BinaryReader reader)
		{
			if (!reader.ReadBytes(MagicNumber.Length).SequenceEqual(MagicNumber))
				throw new InvalidDataException("Not a sorted place file.");

			var header = new SortedFileHeader { Version = reader.ReadInt32(), NumPlaces = reader.ReadInt32() };
			var indices = new SortedFileIndex[reader.ReadInt32()];
			for (int i = 0; i < indices.Length; i++)
				indices[i] = SortedFileIndex.ReadFromStream(reader, reader.ReadByte());
			header.Indices = indices;
			return header;
		}
	}
}
