using System;
using System.Linq;
using System.IO;
using TelreTra.Find;
using System.Runtime.CompilerServices;

namespace TelreTra.Helpers
{
	/// <summary>
	/// Encapsulate the logic to capture the first 4 letters from a string passed by
	/// parameter.
	/// </summary>
	public class SortedFileIndex
	{
		string prefix;

		int offset;
		public string FourFirstCharacters
		{
			get { return prefix; }
			set
			{
			    prefix = value;
			}
		}

		public int Offset
		{
			get { return offset; }
			set
			{
			    offset = value;
			}
		}

		/// <summary>
		/// Makes the prefix from the first up to four characters, upper-cased with the invariant
		/// culture; "Quito" gives "QUIT" and "Li" gives "LI".
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void MakeFourLetters(Place place)
		{
			prefix = place.FirstName;
			// An empty FirstName leaves the prefix empty, and a null one throws.
			prefix = prefix.Substring(0, System.Math.Min(4, prefix.Length));
			prefix = prefix.ToUpperInvariant();
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		internal void WriteToStream(BinaryWriter writer)
		{

			// Writes one byte per character, so characters above 255 lose their high bits; a name
			// shorter than four letters writes fewer bytes, so entries are not a fixed width.
			foreach (char c in prefix)
			{
				writer.Write((byte)c);
			}
			// Four-byte little-endian offset written after the prefix bytes.
			writer.Write(offset);
		}

		/// <summary>
		/// Reads an entry written by WriteToStream whose prefix has the given number of letters.
		/// </summary>
		internal static SortedFileIndex ReadFromStream(BinaryReader reader, int length)
		{
			var letters = Array.ConvertAll(reader.ReadBytes(length), b => (char)b);
			return new SortedFileIndex { prefix = new string(letters), offset = reader.ReadInt32() };
		}
	}
}
