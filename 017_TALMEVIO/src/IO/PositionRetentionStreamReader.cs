/*
 * Reads UTF-8 lines from a seekable stream byte by byte through a buffer, leaving the stream
 * positioned just after each consumed newline, so InnerStream.Position can be recorded and resumed
 * between lines.
 */
using System.Text;

namespace TALMEVIO.IO
{
	public class PositionRetentionStreamReader : SpecializedStreamReader
	{
		public PositionRetentionStreamReader (Stream stream, int bufferSize = 1024, bool keepOpen = false)
			: base(stream, bufferSize, keepOpen)
		{
			if (!InnerStream.CanSeek)
				throw new ArgumentException ("PositionRetentionStreamReader requires streams where CanSeek == true", nameof(stream));
		}

		public override async Task<string?> ReadLineAsync (CancellationToken cancellationToken = default)
		{
			using var lineStream = new MemoryStream ();

			var lineSize = 0;
			while (!cancellationToken.IsCancellationRequested)
			{
				var bytesRead = await InnerStream.ReadAsync (Buffer.AsMemory (0, BufferSize), cancellationToken);
				if (bytesRead == 0)
					break;
				
				var newlineIndex = -1;

				for (var n = 0; n < bytesRead; n++)
				{
					if (Buffer[n] == '\n')
					{
						newlineIndex = n;
						break;
					}
				}

				if (newlineIndex == -1)
				{
					await lineStream.WriteAsync (Buffer.AsMemory (0, bytesRead), cancellationToken);
					lineSize += bytesRead;
					continue;
				}

				await lineStream.WriteAsync (Buffer.AsMemory (0, newlineIndex), cancellationToken);
				lineSize += newlineIndex;

				var extra = bytesRead - newlineIndex - 1;
				// The buffer read past the newline, so stepping back by the surplus leaves
				// Position just after it; for example, 10 bytes read with the newline at index 3
				// writes 3 bytes and moves back 6.
				InnerStream.Position -= extra;

				break;
			}

			// An empty line returns an empty string, while having nothing left to read returns
			// null.
			if (lineSize == 0)
				return InnerStream.Position == InnerStream.Length ? null : string.Empty;

			var line = Encoding.UTF8.GetString (lineStream.GetBuffer (), 0, lineSize!);
			return line.TrimEnd ('\r');
		}
	}
}
