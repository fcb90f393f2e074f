/*
 * Plain holder for a position split into degrees, minutes and seconds per axis, with a hemisphere
 * value for each axis; the setters store what they are given with no range check or normalisation,
 * so 90 minutes stays 90.
 */
using TelreTra.Find;
using System.Runtime.CompilerServices;

namespace TelreTra.Helpers
{
	/// <summary>
	/// Holds a coordinate as degree, minute and second parts with a hemisphere for each axis.
	/// </summary>
	public class Coordinate
	{


		/// <summary>
		/// The hemisphere is kept apart from the numbers; CoordinateParser sets North and West for
		/// the formats without letters and leaves any sign in the degree value.
		/// </summary>
		private LatitudLocation mLatLocation;

		private double mLatDegree;

		private double mLatMinutes;

		private double mLatSeconds;

		private LongitudLocation mLonLocation;

		private double mLonDegree;

		private double mLonMinutes;

		private double mLonSeconds;

        public LatitudLocation LatLocation
		{
			get { return mLatLocation; }
			set
			{
			    mLatLocation = value;
			}
		}

         public double LatitudDegrees
		{
			get { return mLatDegree; }
			set
			{
			    mLatDegree = value;

			}
		}


		public double LatitudMinutes
		{
			get { return mLatMinutes; }
			set
			{
			    mLatMinutes = value;

			}
		}

		public double LatitudSeconds
		{
			get { return mLatSeconds; }
			set
			{

			    mLatSeconds = value;
			}
		}

		public LongitudLocation LonLocation
		{
			get { return mLonLocation; }
			set
			{

			    mLonLocation = value;
			}
		}

		public double LongitudDegrees
		{
			get { return mLonDegree; }
			set
			{
				mLonDegree = value;
			}
		}


		public double LongitudMinutes
		{
			get { return mLonMinutes; }
			set
			{
				mLonMinutes = value;
			}
		}

		public double LongitudSeconds
		{
			get { return mLonSeconds; }
			set
			{

			    mLonSeconds = value;
			}
		}

	}
}
