/*
 * Counts newline bytes from the stream's current position to its end, consuming the stream; a last
 * line without a trailing newline is not counted, so a\nb gives 1.
 */
namespace TALMEVIO.IO
{
	public class StreamLineCounter
	{
		private readonly byte[] _buffer;
		private readonly Stream _stream;

		public StreamLineCounter (Stream stream, int bufferSize = 1024)
		{
			_stream = stream ?? throw new ArgumentNullException (nameof (stream));
			_buffer = new byte[bufferSize];
		}

		public async Task<long> GetLineCountAsync (CancellationToken cancellationToken = default)
		{
			var total = 0L;
			
			while (true)
			{
				var bytesRead = await _stream.ReadAsync (_buffer.AsMemory (), cancellationToken);

				for (var idex = 0; idex < bytesRead; idex++)
				{
					if (_buffer[idex] == '\n')
						total++;
				}

				if (bytesRead <= 0) 
					break;
			}

			return total;
		}
	}
}
