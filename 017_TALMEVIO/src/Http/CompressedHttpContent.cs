/*
 * Wraps another HttpContent and gzip-compresses its bytes while serializing, copying the wrapped
 * content's headers and adding gzip to Content-Encoding.
 */
using System.IO.Compression;
using System.Net;

namespace TALMEVIO.Http
{
	public class CompressedHttpContent : HttpContent
	{
		private readonly HttpContent _content;

		public CompressedHttpContent (HttpContent content)
		{
			_content = content ?? throw new ArgumentNullException (nameof (content));

			// copy the content headers
			foreach (var h in _content.Headers)
				Headers.Add (h.Key, h.Value);

			Headers.ContentEncoding.Add ("gzip");
		}

		protected override async Task SerializeToStreamAsync (Stream stream, TransportContext? context)
		{
			// leaveOpen is true so the caller's stream outlives the GZipStream, and disposing the
			// GZipStream writes the final compressed block.
			await using var gzip = new GZipStream (stream, CompressionMode.Compress, true);
			await _content.CopyToAsync (gzip);
		}

		/// <summary>
		/// The compressed size is unknown until it has been written, so no length is offered.
		/// </summary>
		protected override bool TryComputeLength (out long length)
		{
			length = -1;
			return false;
		}

		protected override void Dispose (bool disposing)
		{
			base.Dispose (disposing);

			if (disposing)
				_content?.Dispose ();
		}
	}
}
