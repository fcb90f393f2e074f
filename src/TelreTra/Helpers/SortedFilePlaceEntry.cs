using System.Collections.Generic;
using System.Text;
using System.IO;
using TelreTra.Find;
using System.Runtime.CompilerServices;

namespace TelreTra.Helpers
{
	/// <summary>
	/// SortedFilePlaceEntry Encapsulates the logic to write a place into a stream
	/// </summary>
	public class SortedFilePlaceEntry
	{
		Place place;

		/// <summary>
		/// Gets or sets the place.
		/// </summary>
		/// <value>The place.</value>
		public Place Place
		{
			get { return place; }
			set
			{ 
			    place = value;
			}
		}

		/// <summary>
		/// Writes the string.
		/// </summary>
		/// <param name="writer">Writer.</param>
		/// <param name="value">Value.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		internal static void WriteString(BinaryWriter writer, string value)
		{
			// Null and empty strings are both written as a single zero byte.
			var bytes = value == null ? null : Encoding.UTF8.GetBytes(value);
			if ((bytes == null) || (bytes.Length == 0))
			{
				// This marker is one byte, but a non-empty string gets a four-byte length, so a
				// reader cannot tell the two forms apart from the first byte alone.
				writer.Write((byte)0);

			}
			else
			{

				writer.Write(bytes.Length);

				// Writes the bytes one at a time; the result is the same as writing the array in
				// one call.
				foreach (byte b in bytes)
				{
					writer.Write(b);
				}
			}
		}

		/// <summary>
		/// Reads a string written by WriteString; null comes back empty.
		/// </summary>
		internal static string ReadString(BinaryReader reader)
		{
			var first = reader.ReadByte();
			if (first == 0)
				return "";

			var length = first | reader.ReadByte() << 8 | reader.ReadByte() << 16 | reader.ReadByte() << 24;
			return Encoding.UTF8.GetString(reader.ReadBytes(length));
		}

		/// <summary>
		/// Writes the name, the position and the custom columns of the place.
		/// </summary>
		internal void WriteToStream(BinaryWriter writer)
		{
			WriteString(writer, place.Name);
			writer.Write(place.Lat);
			writer.Write(place.Lon);
			writer.Write(place.CustomColumns?.Count ?? 0);
			foreach (var column in place.CustomColumns ?? new List<CustomColumn>())
			{
				WriteString(writer, column.Name);
				WriteString(writer, column.Value);
			}
		}

		internal static SortedFilePlaceEntry ReadFromStream(BinaryReader reader)
		{
			var place = new Place { Name = ReadString(reader), Lat = reader.ReadDouble(), Lon = reader.ReadDouble() };
			var count = reader.ReadInt32();
			place.CustomColumns = new List<CustomColumn>(count);
			for (int i = 0; i < count; i++)
				place.CustomColumns.Add(new CustomColumn { Name = ReadString(reader), Value = ReadString(reader) });
			return new SortedFilePlaceEntry { Place = place };
		}
	}
}
