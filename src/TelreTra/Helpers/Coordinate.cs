using TelreTra.Find;
using System.Runtime.CompilerServices;
using OMN3Core.Managers;

namespace TelreTra.Helpers
{
	/// <summary>
	/// Holds a coordinate as degree, minute and second parts with a hemisphere for each axis; the
	/// properties are write-only.
	/// </summary>
	public class Coordinate
	{


		private LatitudLocation mLatLocation;

		/// <summary>
		/// The degree fields are stored as parsed, so a leading minus sign stays here and does not
		/// change the hemisphere.
		/// </summary>
		private double mLatDegree;

		private double mLatMinutes;

		private double mLatSeconds;

		private LongitudLocation mLonLocation;

		private double mLonDegree;

		private double mLonMinutes;

		private double mLonSeconds;

        public LatitudLocation LatLocation
		{
			set
			{
			    mLatLocation = value;
			}
		}

         public double LatitudDegrees
		{
			set
			{
			    mLatDegree = value;

			}
		}


		public double LatitudMinutes
		{
			set
			{
			    mLatMinutes = value;

			}
		}

		public double LatitudSeconds
		{
			set
			{

			    mLatSeconds = value;
			}
		}

		public LongitudLocation LonLocation
		{
			set
			{

			    mLonLocation = value;
			}
		}

		public double LongitudDegrees
		{
			set
			{
				mLonDegree = value;
			}
		}


		public double LongitudMinutes
		{
			set
			{
				mLonMinutes = value;
			}
		}

		public double LongitudSeconds
		{
			set
			{

			    mLonSeconds = value;
			}
		}

	}
}
