/*
 * Turns a text coordinate into a Coordinate in one of four space-separated layouts: decimal
 * degrees, degrees and minutes, degrees-minutes-seconds, and degrees-minutes-seconds with N/S and
 * E/W letters. Parse stores the text and a fresh Coordinate in static fields and picks the layout
 * by regex. The matching Initialize method then splits the stored text and fills that same
 * Coordinate, which Parse returns. Numbers are read with the invariant culture, so '.' is the
 * decimal separator whatever the device locale.
 */
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using TelreTra.Find;
using System.Runtime.CompilerServices;

namespace TelreTra.Helpers
{
	/// <summary>
	/// Encapsulates the logic to convert text using GPS coordinates in all the supported formats into the expected
	/// coordinate format. 
	/// </summary>
	public static class CoordinateParser
	{
		/// <summary>
		/// String format that describes a Lat.Lon coordinates.
		/// </summary>
		public const string Pattern1 = @"^-?\d{1,}(\.[0-9]+)? -?\d{1,}(\.[0-9]+)?";

		/// <summary>
		/// String format that describes a Lat/Lon coordinate.
		/// </summary>
		public const string Pattern2 = @"^-?\d{1,} \d{1,}(\.[0-9]+)? -?\d{1,} \d{1,}(\.[0-9]+)?";

		/// <summary>
		/// String format that describes a Lat/Lon coordinate.
		/// </summary>
		public const string Pattern3 = @"^-?\d{1,} \d{1,} \d{1,}(\.[0-9]+)? -?\d{1,} \d{1,} \d{1,}(\.[0-9]+)?";

		/// <summary>
		/// String format that describes a Lat/Lon coordinate.
		/// </summary>
		public const string Pattern4 = @"^[NS] \d{1,} \d{1,} \d{1,}(\.[0-9]+)? [EW] \d{1,} \d{1,} \d{1,}(\.[0-9]+)?";

		/// <summary>
		/// Shared static state: parsing is not thread-safe.
		/// </summary>
		private static Coordinate coordinate;
		/// <summary>
		/// The text being parsed, read by the Initialize methods; Parse must set it, together with
		/// coordinate, before calling any of them.
		/// </summary>
		private static string value;

		/// <summary>
		/// Reads a coordinate written in one of the four patterns; the longer patterns are tried
		/// first, as the shorter ones also match their start.
		/// </summary>
		/// <exception cref="FormatException">The text fits none of the patterns.</exception>
		public static Coordinate Parse(string text)
		{
			value = text;
			coordinate = new Coordinate();

			// The patterns are anchored only at the start, so a shorter one also matches the start
			// of a longer text: "12 30 45 -77 15 20" fits Pattern2 and Pattern1 as well, and
			// trying Pattern3 first keeps its seconds. Text after a match is ignored.
			if (Regex.IsMatch(value, Pattern4))
				InitializePattern4();
			else if (Regex.IsMatch(value, Pattern3))
				InitializePattern3();
			else if (Regex.IsMatch(value, Pattern2))
				InitializePattern2();
			else if (Regex.IsMatch(value, Pattern1))
				InitializePattern1();
			else
				throw new FormatException($"'{text}' is not a coordinate.");

			return coordinate;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void LoadLatDegrees(string degree)
		{
			var latitudDegreeValue = double.Parse(degree, CultureInfo.InvariantCulture);
			coordinate.LatitudDegrees = latitudDegreeValue;


		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void LoadLonDegrees(string degree)
		{
			var longitudDegreeValue = double.Parse(degree, CultureInfo.InvariantCulture);
			coordinate.LongitudDegrees = longitudDegreeValue;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void InitializePattern1()
		{
			// The regex allows one space between fields, so the split indices line up with the
			// pattern; any fields after the first two are ignored.
			var fields = value.Split(' ');

			var latitud = fields[0];
			LoadLatDegrees(latitud);
			var longitud = fields[1];
			LoadLonDegrees(longitud);
			// Formats without letters fix the hemispheres to North and West; a negative value such
			// as "-2.5" stays in the degree value.
			coordinate.LatLocation = LatitudLocation.North;
			coordinate.LonLocation = LongitudLocation.West;

		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void InitializePattern2()
		{

			var fields = value.Split(' ');

			var latitud = fields[0];
			LoadLatDegrees(latitud);

			var latitudMinute = fields[1];
			// Minutes can carry a fraction, e.g. "12 30.5 -77 15" gives 30.5 minutes of latitude
			// and 15 of longitude.
			var latitudMinutes = double.Parse(latitudMinute, CultureInfo.InvariantCulture);
			coordinate.LatitudMinutes = latitudMinutes;

			var longitud = fields[2];
			LoadLonDegrees(longitud);

			var longitudMinute = fields[3];
			var longitudMinuteValue = double.Parse(longitudMinute, CultureInfo.InvariantCulture);
			coordinate.LongitudMinutes = longitudMinuteValue;
			coordinate.LatLocation = LatitudLocation.North;
			coordinate.LonLocation = LongitudLocation.West;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void InitializePattern3()
		{

			var fields = value.Split(' ');

			var latitud = fields[0];
			LoadLatDegrees(latitud);

			var latitudMinute = fields[1];
			var latitudMinutes = double.Parse(latitudMinute, CultureInfo.InvariantCulture);
			coordinate.LatitudMinutes = latitudMinutes;


			// In Pattern3 only the seconds may carry a fraction; degrees and minutes are whole
			// numbers.
			var latitudSeconds = fields[2];
			var latitudSecondsValue = double.Parse(latitudSeconds, CultureInfo.InvariantCulture);
			coordinate.LatitudSeconds = latitudSecondsValue;


			var longitud = fields[3];
			LoadLonDegrees(longitud);


			var longitudMinute = fields[4];
			var longitudMinutes = double.Parse(longitudMinute, CultureInfo.InvariantCulture);
			coordinate.LongitudMinutes = longitudMinutes;

			var longitudSeconds = fields[5];
			var longitudSecondsValue = double.Parse(longitudSeconds, CultureInfo.InvariantCulture);
			coordinate.LongitudSeconds = longitudSecondsValue;
			coordinate.LatLocation = LatitudLocation.North;
			coordinate.LonLocation = LongitudLocation.West;
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void InitializePattern4()
		{

			var fields = value.Split(' ');

			// The regex allows only N or S here, so any field other than "N" is S.
			if (fields[0] == "N")
			{
				coordinate.LatLocation = LatitudLocation.North;

			}
			else
			{
				coordinate.LatLocation = LatitudLocation.South;
			}

			// Degrees carry no sign in this format; the letters give the direction.
			var degree = fields[1];
			var latitudDegree = double.Parse(degree, CultureInfo.InvariantCulture);
			coordinate.LatitudDegrees = latitudDegree;


			var minutes = fields[2];
			var latitudMinutes = double.Parse(minutes, CultureInfo.InvariantCulture);
			coordinate.LatitudMinutes = latitudMinutes;


			var seconds = fields[3];
			var latitudSeconds = double.Parse(seconds, CultureInfo.InvariantCulture);
			coordinate.LatitudSeconds = latitudSeconds;

			// Likewise, fields[4] can only be E or W.
			if (fields[4] == "E")
			{
				coordinate.LonLocation = LongitudLocation.East;

			}
			else
			{
				coordinate.LonLocation = LongitudLocation.West;
			}

			degree = fields[5];
			var longitudDegree = double.Parse(degree, CultureInfo.InvariantCulture);
			coordinate.LongitudDegrees = longitudDegree;

			minutes = fields[6];
			var longitudMinutes = double.Parse(minutes, CultureInfo.InvariantCulture);
			coordinate.LongitudMinutes = longitudMinutes;

			seconds = fields[7];
			var longitudSeconds = double.Parse(seconds, CultureInfo.InvariantCulture);
			coordinate.LongitudSeconds = longitudSeconds;
		}
	}
}
