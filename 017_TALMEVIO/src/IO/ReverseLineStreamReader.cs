/*
 * Returns a seekable stream's lines from last to first by stepping a buffer-sized window backwards
 * from the current position, finding the previous newline, then letting a StreamReader read
 * forward from just after it.
 */
namespace TALMEVIO.IO
{
	/// <summary>
	/// Reads a Stream in reverse, line by line, using a sliding window.
	/// </summary>
	public class ReverseLineStreamReader : SpecializedStreamReader
	{
		/// <param name="bufferSize">Default of 1024 bytes</param>
		public ReverseLineStreamReader (Stream stream, int bufferSize = 1024, bool keepOpen = false, bool startAtEof = true)
			: base(stream, bufferSize, keepOpen)
		{
			if (!InnerStream.CanSeek)
				throw new ArgumentException ("ReverseLineStreamReader requires streams where CanSeek == true", nameof (stream));

			if (startAtEof)
				InnerStream.Position = InnerStream.Length;
		}


		public override async Task<string?> ReadLineAsync (CancellationToken cancellationToken = default)
		{
			if (InnerStream.Position == 0)
				return null;

			string? result = null;
			while (!cancellationToken.IsCancellationRequested)
			{
				// Use a sliding window to read a lines
				if (InnerStream.Position == 0)
				{
					using var reader = new StreamReader (InnerStream, leaveOpen: true); // If there's nothing more to read just read the contents from the beginning and be done.
					result = await reader.ReadLineAsync (cancellationToken);
					InnerStream.Position = 0;
					break;
				}

				var newlineIndex = -1L;

				var bytesToRead = Buffer.Length;

				while (newlineIndex == -1 && !cancellationToken.IsCancellationRequested)
				{
					if (InnerStream.Position - Buffer.Length < 0)
					{
						bytesToRead = (int)InnerStream.Position;
						InnerStream.Position = 0;
					}
					else
					{
						InnerStream.Position -= Buffer.Length;
					}

					var bytesRead = await InnerStream.ReadAsync (Buffer.AsMemory (0, bytesToRead!), cancellationToken);
					var n = bytesRead - 1;

					for (; n >= -1; n--)
					{
						if (n == -1)
							break;

						if (Buffer[n] == '\n')
						{
							// A newline that is the stream's very last byte is skipped, so a
							// trailing line break does not yield an empty first line.
							if (InnerStream.Position == InitialLength && n == bytesRead - 1)
								continue;

							break;
						}
					}

					// No newline in this window: move back to the window start and slide further,
					// or stop at offset 0, where the line begins.
					if (n == -1)
					{
						InnerStream.Position -= bytesRead;
						if (InnerStream.Position == 0)
							break;

						continue;
					}

					var extra = bytesRead - n;
					newlineIndex = InnerStream.Position - (extra);
				}

				if (InnerStream.Position != 0)
				{
					InnerStream.Position = newlineIndex + 1;
				}

				using (var reader = new StreamReader (InnerStream, leaveOpen: true))
				{
					result = await reader.ReadLineAsync (cancellationToken);
					// StreamReader buffers ahead, so Position is reset to the newline's offset and
					// the next call scans the bytes before it. With ab\ncd\n the first call reads
					// cd and leaves 2, the second reads ab and leaves 0, and the third returns
					// null.
					InnerStream.Position = newlineIndex == -1 ? 0L : newlineIndex;
				}

				break;
			}

			return result;
		}
	}
}
