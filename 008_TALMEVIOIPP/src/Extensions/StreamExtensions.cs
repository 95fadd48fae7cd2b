using System.IO;
using System.Threading.Tasks;

namespace TALMEVIO.IPP.Extensions
{
    public static class StreamExtensions
    {
        /// <summary>
        /// Reads exactly count bytes into buf; throws EndOfStreamException if the stream ends first.
        /// </summary>
        public static async Task ReadFullLengthAsync(this Stream stream, byte[] buf, int offset, int count)
        {
            await stream.ReadExactlyAsync(buf, offset, count);
        }

        /// <summary>
        /// Copies the rest of the stream in chunks of bufferSize bytes and returns the byte count.
        /// </summary>
        public static Task<long> CopyToStreamAsync(this Stream source, Stream destination, int bufferSize)
        {
            return source.CopyUsingBufferAsync(destination, new byte[bufferSize]);
        }

        internal static async Task<long> CopyUsingBufferAsync(this Stream source, Stream destination, byte[] buffer)
        {
            long total = 0;
            int read;
            while ((read = await source.ReadAsync(buffer.AsMemory(0, buffer.Length))) > 0)
            {
                await destination.WriteAsync(buffer.AsMemory(0, read));
                total += read;
            }
            return total;
        }
    }
}
