/*
 * Reads the rest of a stream into a byte array by copying it asynchronously into an in-memory
 * buffer.
 */
using System.IO;
using System.Threading.Tasks;

namespace TelreTra
{
    public static class StreamExtensions
    {
        /// <summary>
        /// The rest of the stream's bytes.
        /// </summary>
        public static async Task<byte[]> ReadFully(this Stream aStream)
        {
            using (var memory = new MemoryStream())
            {
                // Copying starts at the stream's current position, so bytes already read are not
                // included.
                await aStream.CopyToAsync(memory);
                return memory.ToArray();
            }
        }
    }
}
