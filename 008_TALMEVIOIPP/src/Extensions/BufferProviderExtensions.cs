using System.IO;
using System.Threading.Tasks;
using TALMEVIO.IPP.Buffers;

namespace TALMEVIO.IPP.Extensions
{
    public static class BufferProviderExtensions
    {
        /// <summary>
        /// Copies the rest of source to destination through a buffer lent by the provider and
        /// returns the byte count.
        /// </summary>
        public static async Task<long> CopyStreamUsingBuffer(this IBufferProvider provider, Stream source, Stream destination)
        {
            long total = 0;
            await provider.UseBuffer(async buffer => total = await source.CopyUsingBufferAsync(destination, buffer));
            return total;
        }
    }
}
