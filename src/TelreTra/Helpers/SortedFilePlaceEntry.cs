using System.Text;
using System.IO;
using TelreTra.Find;
using System.Runtime.CompilerServices;
using OMN3Core.Managers;

namespace TelreTra.Helpers
{
	/// <summary>
	/// SortedFilePlaceEntry Encapsulates the logic to write a place into a stream
	/// </summary>
	public class SortedFilePlaceEntry
	{
		Place place;

		/// <summary>
		/// Sets the place.
		/// </summary>
		/// <value>The place.</value>
		public Place Place
		{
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

				writer.Write((int)bytes.Length);

				// Writes the bytes one at a time; the result is the same as writing the array in
				// one call.
				foreach (byte b in bytes)
				{
					writer.Write(b);
				}
			}
		}
	}
}
