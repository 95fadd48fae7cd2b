namespace TALMEVIO.VPSX.SOAP;

/// <summary>
/// Provides information about the context of a SOAP request.
/// </summary>
public class SoapRequestContext {
	/// <summary>
	/// Gets the <see cref="ISoapClient" /> instance that generated the request.
	/// </summary>
	public ISoapClient Client {
		get;
	}

	/// <summary>
	/// Gets the target URI of the request.
	/// </summary>
	public Uri Uri {
		get;
	}
	
	/// <summary>
	/// Gets the object sent as the request.
	/// </summary>
	public object Request {
		get;
	}

	/// <summary>
	/// Gets the <see cref="HttpRequestMessage" /> that represents the HTTP request.
	/// </summary>
	public HttpRequestMessage Message {
		get;
	}

	/// <summary>
	/// Holds the caller-supplied values unchanged; none are checked for null here.
	/// </summary>
	internal SoapRequestContext(ISoapClient client, Uri uri, object request, HttpRequestMessage message) {
		Client = client;
		Uri = uri;
		Request = request;
		Message = message;
	}
}
