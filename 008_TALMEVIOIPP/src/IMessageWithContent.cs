/*
 * Lets a message body be streamed out in chunks, read back in, and measured up front when
 * possible.
 */
using System.IO;
using System.Threading.Tasks;

namespace TALMEVIO.IPP
{
    public interface IMessageWithContent
    {
        Task<long> WriteContentToStream(System.IO.Stream stream, int chunkSize);
        Task<long> ReadContentFromStream(System.IO.Stream stream);
        bool TryCalculateLength(out long length);
    }
}
