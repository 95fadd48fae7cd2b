/*
 * Serializes the request object once, at construction, then sends those bytes between the fixed
 * envelope start and end bytes each time the HTTP stack copies this content to a stream.
 */
using System.Net;

namespace TALMEVIO.VPSX.SOAP;

public class SoapContent<TObject> : HttpContent
	where TObject : class {
	private readonly byte[] _objectBytes;

	public SoapContent(TObject obj, ISoapSerializer serializer) {
		using var ms = new MemoryStream();
		serializer.Serialize(obj, ms);
		_objectBytes = ms.ToArray();
		Headers.ContentType = new("text/xml") {
			CharSet = "UTF-8"
		};
	}

	public async Task SerializeAsync(Stream stream) {
		await stream.WriteAsync(Constants.BeginEnvelope, default);
		await stream.WriteAsync(_objectBytes, default);
		await stream.WriteAsync(Constants.EndEnvelope, default);
	}

	protected override async Task SerializeToStreamAsync(Stream stream, TransportContext? context) {
		await SerializeAsync(stream);
	}

	protected override bool TryComputeLength(out long length) {
		// Must equal exactly what the three writes in SerializeAsync produce, or the declared
		// Content-Length will not match the body.
		length = _objectBytes.LongLength + Constants.BeginEnvelope.LongLength + Constants.EndEnvelope.LongLength;
		return true;
	}
}
