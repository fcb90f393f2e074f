/*
 * Hands out ids 1, 2, 3 and so on, atomically across threads.
 */
using System.Threading;

namespace ALVATIA.Map
{
	public static class GPXManagerUniqueID
	{
		private static int _id;

		static GPXManagerUniqueID()
		{
		}

		public static int NextId
		{
			get { return Interlocked.Increment( ref _id ); }
		}

	}

}
