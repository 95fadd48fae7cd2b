/*
 * Represents document content held either in a caller-supplied stream or in a file, and copies it
 * in either direction. Each constructor sets exactly one source, and every method uses Stream when
 * it is non-null and otherwise FilePath. A BufferProvider, when set, replaces the built-in chunked
 * copy for both reading and writing.
 */
using TALMEVIO.IPP.Buffers;
using TALMEVIO.IPP.Extensions;
using System.IO;
using System.Threading.Tasks;

namespace TALMEVIO.IPP {
    public class FileOrStreamContent {

        /// <summary>
        /// Stream containing document content. Content will be written in chunks of content as specified by the
        /// encoder.
        /// </summary>
        public Stream? Stream {
            get;
        }

        public string? FilePath {
            get;
        }

        /// <summary>
        /// Allows for customization over stream copy operations. If not specified, a default chunked
        /// stream copy will be used.
        /// </summary>
        public IBufferProvider? BufferProvider {
            get; set;
        }

        public FileOrStreamContent(Stream stream) {
            Stream = stream;
            FilePath = null;
        }

        public FileOrStreamContent(string file) {
            Stream = null;
            FilePath = file;
       }

        public async Task<long> ReadContentFromStream(Stream stream) {

            if (Stream != null) {
                if (BufferProvider != null) {
                    return await BufferProvider.CopyStreamUsingBuffer(stream, Stream);
                } else {
                    // Incoming content is copied in 32768-byte chunks, while outgoing content uses
                    // the chunk size the encoder passes.
                    return await stream.CopyToStreamAsync(Stream, 32768);
                }
            } else {
                // The file is created or truncated, then closed after the copy. The caller's
                // Stream is never disposed here.
                using var fs = File.Open(FilePath!, FileMode.Create, FileAccess.Write);
                if (BufferProvider != null) {
                    return await BufferProvider.CopyStreamUsingBuffer(stream, fs);
                } else {
                    return await stream.CopyToStreamAsync(fs, 32768);
                }
            }
        }

        public async Task<long> WriteContentToStream(Stream stream, int chunkSize) {
 
            if (Stream != null) {
                if (BufferProvider != null) {
                    return await BufferProvider.CopyStreamUsingBuffer(Stream, stream);
                } else {
                    return await Stream.CopyToStreamAsync(stream, chunkSize);
                }
            } else {
                using var fs = File.Open(FilePath!, FileMode.Open, FileAccess.Read);
                if (BufferProvider != null) {
                    return await BufferProvider.CopyStreamUsingBuffer(fs, stream);
                }
                else {
                    return await fs.CopyToStreamAsync(stream, chunkSize);
                }
            }
        }

        public bool TryCalculateLength(out long length) {
            length = 0;

            if (Stream != null) {
                // Without seeking there is no length, so the result is unknown. Stream.Length is
                // the full length, not what remains after the current position.
                if (!Stream.CanSeek) {
                    return false;
                }

                try {
                    length = Stream.Length;
                    return true;
                }
                catch (System.Exception) {
                    return false;
                }
            } else {
                try {
                    // A missing or unreadable file makes FileInfo.Length throw, which becomes a
                    // false result.
                    length = new System.IO.FileInfo(FilePath!).Length;
                    return true;
                }
                catch (System.Exception) {
                    return false;
                }
            }
        }
    }
}
