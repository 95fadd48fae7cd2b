/*
 * Computes 32-bit and 64-bit FNV hashes over byte arrays, files, streams and spans. Each byte
 * array or file overload opens a stream, disposes it when done, and hands it to the matching
 * stream overload, which does the hashing. The Calculate methods multiply by the prime before
 * XORing in each byte (FNV-1); the Alternate methods XOR first, then multiply (FNV-1a). Every
 * method starts from the given offset, so a hash can be continued by passing an earlier result
 * back in. The async method relies on this, feeding each chunk it reads through the span overload.
 */
namespace TALMEVIO.Algorithms
{
    using System;
    using System.Buffers;
    using System.IO;
    using System.Threading;
    using System.Threading.Tasks;

    public static class FowlerNollVo
    {
        /// <summary>
        /// These are the FNV primes and offset bases; the offset bases are the defaults for every
        /// offset parameter, and any other value is accepted as a starting hash.
        /// </summary>
        public const uint FNV_PRIME_32 = 16777619U;
        public const ulong FNV_PRIME_64 = 1099511628211UL;
        public const uint OFFSET_BASIS_32 = 2166136261U;
        public const ulong OFFSET_BASIS_64 = 14695981039346656037UL;
        /// <summary>
        /// The array is wrapped in a MemoryStream so the stream overload does the work, which gives
        /// the same result as the span overload for the same bytes.
        /// </summary>
        public static uint Calculate32Bit(byte[] buffer_, uint offset_ = OFFSET_BASIS_32)
        {
            using (var stream = new MemoryStream(buffer_))
                return Calculate32Bit(stream, offset_);
        }
        /// <summary>
        /// The file is opened read-only with FileShare.Read, so other readers may open it at the
        /// same time but writers cannot, and the using block closes it even if hashing throws.
        /// </summary>
        public static uint Calculate32Bit(string file_, uint offset_ = OFFSET_BASIS_32)
        {
            using (var stream = File.Open(file_, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                return Calculate32Bit(stream, offset_);
            }
        }
        /// <summary>
        /// Bytes are read one at a time from the stream's current position until ReadByte returns
        /// -1; a stream already at its end returns the offset unchanged, e.g. 2166136261 by
        /// default. The stream is neither rewound nor disposed here.
        /// </summary>
        public static uint Calculate32Bit(Stream stream_, uint offset_ = OFFSET_BASIS_32)
        {
            var hash = offset_;
            var b = 0;
            while ((b = stream_.ReadByte()) != -1)
            {
                // The multiply relies on wrapping modulo 2^32; the XOR then changes only the low
                // eight bits.
                hash *= FNV_PRIME_32;
                hash ^= (uint)b;
            }
            return hash;
        }

        public static uint CalculateAlternate32Bit(byte[] buffer_, uint offset_ = OFFSET_BASIS_32)
        {
            using (var stream = new MemoryStream(buffer_))
                return CalculateAlternate32Bit(stream, offset_);
        }
        public static uint CalculateAlternate32Bit(string file_, uint offset_ = OFFSET_BASIS_32)
        {
            using (var stream = File.Open(file_, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                return CalculateAlternate32Bit(stream, offset_);
            }
        }
        /// <summary>
        /// The XOR comes before the multiply here, so this gives FNV-1a and differs from
        /// Calculate32Bit for any non-empty input.
        /// </summary>
        public static uint CalculateAlternate32Bit(Stream stream_, uint offset_ = OFFSET_BASIS_32)
        {
            var hash = offset_;
            var b = 0;
            while ((b = stream_.ReadByte()) != -1)
            {
                hash ^= (uint)b;
                hash *= FNV_PRIME_32;
            }
            return hash;
        }

        public static ulong Calculate64Bit(byte[] buffer_, ulong offset_ = OFFSET_BASIS_64)
        {
            using (var stream = new MemoryStream(buffer_))
                return Calculate64Bit(stream, offset_);
        }
        public static ulong Calculate64Bit(string file_, ulong offset_ = OFFSET_BASIS_64)
        {
            using (var stream = File.Open(file_, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                return Calculate64Bit(stream, offset_);
            }
        }
        /// <summary>
        /// This is the 64-bit form of Calculate32Bit, with the same multiply-then-XOR order and
        /// wrapping modulo 2^64.
        /// </summary>
        public static ulong Calculate64Bit(Stream stream_, ulong offset_ = OFFSET_BASIS_64)
        {
            var hash = offset_;
            var b = 0;
            while ((b = stream_.ReadByte()) != -1)
            {
                hash *= FNV_PRIME_64;
                hash ^= (ulong)b;
            }
            return hash;
        }

        public static ulong CalculateAlternate64Bit(byte[] buffer_, ulong offset_ = OFFSET_BASIS_64)
        {
            using (var stream = new MemoryStream(buffer_))
                return CalculateAlternate64Bit(stream, offset_);
        }
        public static ulong CalculateAlternate64Bit(string file_, ulong offset_ = OFFSET_BASIS_64)
        {
            using (var stream = File.Open(file_, FileMode.Open, FileAccess.Read, FileShare.Read))
            {
                return CalculateAlternate64Bit(stream, offset_);
            }
        }
        public static ulong CalculateAlternate64Bit(Stream stream_, ulong offset_ = OFFSET_BASIS_64)
        {
            var hash = offset_;
            var b = 0;
            while ((b = stream_.ReadByte()) != -1)
            {
                hash ^= (ulong)b;
                hash *= FNV_PRIME_64;
            }
            return hash;
        }

        /// <summary>
        /// This uses the same order as the stream Calculate32Bit, so both return the same value for
        /// the same bytes and offset.
        /// </summary>
        public static uint Calculate32Bit(Span<byte> bytes, uint offset = OFFSET_BASIS_32)
        {
            uint hash = offset;
            for (int i = 0; i < bytes.Length; i++)
            {
                hash *= FNV_PRIME_32;
                hash ^= bytes[i];
            }
            return hash;
        }

        /// <summary>
        /// Reads the stream in chunks and returns the same FNV-1 value as the synchronous
        /// Calculate32Bit for that stream.
        /// </summary>
        public static async Task<uint> Calculate32BitAsync(Stream stream, uint offset = OFFSET_BASIS_32, int bufferSize = 4096, CancellationToken cancellationToken = default)
        {
            // Rent may return an array longer than bufferSize, so the whole array serves as the
            // read buffer and only its first bytesRead bytes are hashed.
            var rentedBuffer = ArrayPool<byte>.Shared.Rent(bufferSize);

            try
            {
                var hash = offset;
                int bytesRead;

                while ((bytesRead = await stream.ReadAsync(rentedBuffer, cancellationToken)) > 0)
                {
                    // Passing the running hash in as the offset continues one hash across chunks.
                    // Hashing {1, 2} at once equals hashing {1} and then hashing {2} with that
                    // result as the offset, so chunk sizes never change the result.
                    hash = Calculate32Bit(rentedBuffer.AsSpan(0, bytesRead), hash);
                }

                return hash;
            }
            finally
            {
                // Returning the buffer in finally puts it back in the pool even when a read throws
                // or the token cancels.
                ArrayPool<byte>.Shared.Return(rentedBuffer);
            }
        }
    }
}
