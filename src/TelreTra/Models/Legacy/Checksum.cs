using System;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography;
using System.Runtime.CompilerServices;

namespace TelreTra.Models.Legacy
{
    public static class Checksum
    {
        const int ChecksumSize = 16;

        /// <summary>
        /// Writes ChecksumSize number of 0x0 (aka "\0") bytes to the stream's
        /// current position. When you are done writing to the info file, you can call 
        /// WriteChecksum() and it will recompute the checksum
        /// of the entire stream and write it to the appropriate place.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void ReserveChecksum(Stream package)
        {
            // Only reports in debug builds; in release the zero bytes are written wherever the
            // position is.
            Debug.WriteIf(package.Position != package.Length,
                "ReserveChecksum should only be called when package.Position == package.Length");
            for (int i = 0; i < ChecksumSize; i++)
                package.WriteByte(0);
        }

        /// <summary>Compute the MD5 checksum of the given stream and write it out to package.
        /// This should be called only after ReserveChecksum() has been called. </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void WriteChecksum(Stream package)
        {
            package.Flush(); // bring everything up to date on disk

            // The checksum occupies the last 16 bytes, so everything before them is hashed. This
            // assumes ReserveChecksum was the last write.
            var checksumPosition = package.Length - ChecksumSize;
            var buffer = new byte[4096];
            MD5 hasher = MD5.Create();

            package.Position = 0;

            while (checksumPosition > 0)
            {
                // Reads at most 4096 bytes per step, fewer for the final part.
                int numRead = (int)Math.Min(checksumPosition, buffer.Length);
                numRead = package.Read(buffer, 0, numRead);
                hasher.TransformBlock(buffer, 0, numRead, buffer, 0);
                // Decrementing by the actual read count means a short read does not skip data; a
                // zero read would leave the loop unable to finish.
                checksumPosition -= numRead;
            }

            // After the loop the stream sits at the reserved slot, so the hash overwrites the zero
            // bytes.
            hasher.TransformFinalBlock(buffer, 0, 0);
            package.Write(hasher.Hash, 0, ChecksumSize);
            package.Flush();
        }
    }
}
