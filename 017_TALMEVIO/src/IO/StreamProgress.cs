/*
 * An immutable pair of total byte count and bytes streamed so far.
 */
namespace TALMEVIO.IO
{
	public struct StreamProgress
	{
		public long TotalBytes { get; }
		public long BytesStreamed { get; }

		public StreamProgress (long total, long streamed)
		{
			TotalBytes = total;
			BytesStreamed = streamed;
		}
	}
}
