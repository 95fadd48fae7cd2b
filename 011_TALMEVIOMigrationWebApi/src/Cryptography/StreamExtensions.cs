/*
 * Feeds a stream through a hash algorithm in chunks until the stream ends, finalizes the hash so
 * hashAlgorithm.Hash becomes readable, and returns how many bytes were hashed.
 */
using System.Buffers;
using System.IO;
using System.Reflection.Metadata;
using System.Security.Cryptography;
using System.Threading.Tasks;

namespace TALMEVIO.Migration.WebApi.Cryptography
{
    public static class StreamExtensions
    {
        public static async Task<int> HashStream(this Stream stream, HashAlgorithm hashAlgorithm)
        {
            hashAlgorithm.Initialize();

            byte[] block = ArrayPool<byte>.Shared.Rent(8192);
            int totalBytesRead = 0;
            // A read of 0 marks end of stream; only bytesRead bytes are hashed, since the rented
            // buffer may be larger and hold stale data.
            for (int bytesRead; (bytesRead = await stream.ReadAsync(block, 0 , block.Length).ConfigureAwait(false)) > 0; )
            {
                totalBytesRead += bytesRead;
                hashAlgorithm.TransformBlock(block, 0, bytesRead, null, 0);
            }

            hashAlgorithm.TransformFinalBlock(new byte[0], 0, 0);

            return totalBytesRead;
        }
    }
}
