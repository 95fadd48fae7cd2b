/*
 * Stream helpers that fill a buffer exactly, copy while counting bytes, detect a byte order mark
 * and position just past it, and copy asynchronously with progress reporting. ReadByteOrderMark
 * depends on ReadFullBuffer to get its four leading bytes.
 */
using System.Text;

namespace TALMEVIO.IO.Extensions
{
	public static class StreamExtensions
	{
		/// <summary>
		/// Read may return fewer bytes than requested, so this loops until the buffer is full; a
		/// zero-byte read before that means the stream ended short and throws IOException.
		/// </summary>
		public static void ReadFullBuffer (this Stream source_, byte[] buffer_)
		{
			if (buffer_ == null || buffer_.Length == 0)
				throw new ArgumentException ("Buffer must be one or more bytes long");

			var n = 0;
			while (n < buffer_.Length)
			{
				var read = source_.Read (buffer_, n, buffer_.Length - n);
				if (read == 0)
					throw new IOException ($"Reached end of stream before reading the full {buffer_.Length} bytes");
				
				n += read;
			}
		}

		public static long CopyToStream (this Stream source_, Stream dest_)
		{
			// A seekable source reports the copied count as the change in Position; otherwise
			// bytes are pumped through a 32 KiB buffer and summed.
			if (source_.CanSeek)
			{
				var start = source_.Position;
				source_.CopyTo (dest_);
				return source_.Position - start;
			}

			var totalCopied = 0L;
			var buffer = new byte[32 * 1024];

			int read;
			while ((read = source_.Read (buffer, 0, buffer.Length)) != 0)
			{
				totalCopied += read;
				dest_.Write (buffer, 0, read);
			}

			return totalCopied;
		}

		public static Encoding? ReadByteOrderMark (this Stream stream_)
		{
			Encoding? detectedEncoding = null;

			// Four bytes are always read, so a stream shorter than that throws from
			// ReadFullBuffer.
			var encodingBytes = new byte[4];
			ReadFullBuffer (stream_, encodingBytes);

			var offset = 0;

			// Patterns are tested longest first, so FF FE 00 00 is taken as UTF-32 before FF FE
			// alone can match as UTF-16.
			if (encodingBytes[0] == 0x00 && encodingBytes[1] == 0x00 && encodingBytes[2] == 0xFE && encodingBytes[3] == 0xFF)
			{
				offset = 4;
				detectedEncoding = new UTF32Encoding (bigEndian: true, byteOrderMark: true, throwOnInvalidCharacters: true);
			}
			else if (encodingBytes[0] == 0xFF && encodingBytes[1] == 0xFE && encodingBytes[2] == 0x00 && encodingBytes[3] == 0x00)
			{
				offset = 4;
				detectedEncoding = Encoding.UTF32;
			}
			else if (encodingBytes[0] == 0x2B && encodingBytes[1] == 0x2F && encodingBytes[2] == 0x76 && encodingBytes[3] == 0x38)
			{
				detectedEncoding = Encoding.UTF7;
				// For this one pattern a fifth byte is read and, if it equals 0x2D, skipped as
				// part of the mark.
				var position = stream_.ReadByte ();
				if (position == 0x2D)
				{
					offset = 5;
				}
				else
				{
					offset = 4;
				}
			}
			else if (encodingBytes[0] == 0x2B && encodingBytes[1] == 0x2F && encodingBytes[2] == 0x76 && encodingBytes[3] == 0x39)
			{
				offset = 4;
				detectedEncoding = Encoding.UTF7;
			}
			else if (encodingBytes[0] == 0x2B && encodingBytes[1] == 0x2F && encodingBytes[2] == 0x76 && encodingBytes[3] == 0x2B)
			{
				offset = 4;
				detectedEncoding = Encoding.UTF7;
			}
			else if (encodingBytes[0] == 0x2B && encodingBytes[1] == 0x2F && encodingBytes[2] == 0x76 && encodingBytes[3] == 0x2F)
			{
				offset = 4;
				detectedEncoding = Encoding.UTF7;
			}
			else if (encodingBytes[0] == 0xEF && encodingBytes[1] == 0xBB && encodingBytes[2] == 0xBF)
			{
				offset = 3;
				detectedEncoding = Encoding.UTF8;
			}
			else if (encodingBytes[0] == 0xFE && encodingBytes[1] == 0xFF)
			{
				offset = 2;
				detectedEncoding = Encoding.BigEndianUnicode;
			}
			else if (encodingBytes[0] == 0xFF && encodingBytes[1] == 0xFE)
			{
				offset = 2;
				detectedEncoding = Encoding.Unicode;
			}
			
			// The seek is from the stream's start, so offset is an absolute position; with no mark
			// it is 0, the stream rewinds to the beginning and null is returned.
			stream_.Seek (offset, SeekOrigin.Begin);
			return detectedEncoding;
		}

		#region Progress

		/// <summary> Same as <see cref="Stream.CopyToAsync(Stream)"/> but with progress </summary>
		public static async Task<long> CopyWithProgressAsync (this Stream source, Stream destination, int bufferSize, IProgress<long>? progress = null, CancellationToken cancellationToken = default)
		{
			ArgumentNullException.ThrowIfNull (source, nameof (source));

			if (!source.CanRead)
				throw new ArgumentException ("Source stream must be readable.");

			ArgumentNullException.ThrowIfNull (destination, nameof (destination));

			if (!destination.CanWrite)
				throw new ArgumentException ("Destination stream must be readable.");

			ArgumentOutOfRangeException.ThrowIfLessThan (bufferSize, 64, nameof (bufferSize));
			
			var buffer = new byte[bufferSize];
			var totalRead = 0L;

			int read;
			while ((read = await source.ReadAsync (buffer, cancellationToken).ConfigureAwait (false)) != 0)
			{
				await destination.WriteAsync (buffer.AsMemory (0, read), cancellationToken).ConfigureAwait (false);
				totalRead += read;
				// Progress carries the running total, not the chunk size: reads of 100, 100 and 40
				// bytes report 100, 200 and 240.
				progress?.Report (totalRead);
			}

			return totalRead;
		}

		#endregion
	}
}
