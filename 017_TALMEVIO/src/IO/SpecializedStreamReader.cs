/*
 * Base for line readers that share a stream, a fixed byte buffer and the stream's length captured
 * once at construction; InitialLength is not updated if the stream later grows.
 */
namespace TALMEVIO.IO
{
	public abstract class SpecializedStreamReader : ISpecializedStreamReader
	{
		readonly bool _keepOpen;
		
		protected SpecializedStreamReader (Stream stream, int bufferSize = 1024, bool keepOpen = false)
		{
			InnerStream = stream ?? throw new ArgumentNullException (nameof(stream));
			_keepOpen = keepOpen;
			
			InitialLength = InnerStream.Length;
			Buffer = new byte [bufferSize];
		}

		public Stream InnerStream { get; }
		protected int BufferSize => Buffer.Length;
		protected byte[] Buffer { get; }
		public long InitialLength { get; }

		public abstract Task<string?> ReadLineAsync (CancellationToken cancellationToken = default);

		/// <summary>
		/// With keepOpen the caller keeps ownership, and the stream is left undisposed.
		/// </summary>
		public async ValueTask DisposeAsync ()
		{
			if (_keepOpen)
				return;

			await InnerStream.DisposeAsync ();
		}
	}
}
