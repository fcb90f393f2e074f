using System.IO;
using System.Runtime.CompilerServices;

namespace OMN2Core.Utils.Zlib
{
	public static  class ZlibBytes
	  {
		/// <param name="src">Source stream to read compressed data from.</param>
		/// <param name="dest">Destination stream to write uncompressed data to.</param>
		[MethodImpl(MethodImplOptions.NoInlining)]
		private static void CopyTo(Stream src, Stream dest)
	    {
		    // Copies in 4 KB chunks until Read returns zero or a negative count, so a stream of
		    // any length fits.
		    byte[] buffer = new byte[4096];
		    while (true)
		    {
			    int len = src.Read(buffer: buffer, offset: 0, count: buffer.Length);
			    if (len <= 0)
				    break;
			    dest.Write(buffer: buffer, offset: 0, count: len);
		    }
	    }
	  }
}
