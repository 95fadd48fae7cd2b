namespace TALMEVIO.VPSX.SOAP;

/// <summary>
/// Provides information about the context of a SOAP response.
/// </summary>
public class SoapResponseContext {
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
	public object? Request {
		get;
	}

	/// <summary>
	/// Gets the object received as the response.
	/// </summary>
	public object? Response {
		get;
	}
	
	/// <summary>
	/// Gets a value indicating whether the response resulted in the <see cref="ISessionBasedRequest.SessID" /> property of the <see cref="Request" /> object being set automatically.
	/// </summary>
	public bool UsedClientSessionId {
		get;
	}

	/// <summary>
	/// Stores the values as given; request and response may be null.
	/// </summary>
	internal SoapResponseContext(ISoapClient client, Uri uri, object? request, object? response, bool usedClientSessionId) {
		Client = client;
		Uri = uri;
		Request = request;
		Response = response;
		UsedClientSessionId = usedClientSessionId;
	}
}
