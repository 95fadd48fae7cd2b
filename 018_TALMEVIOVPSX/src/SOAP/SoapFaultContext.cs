namespace TALMEVIO.VPSX.SOAP;

/// <summary>
/// Provides information about the context of a SOAP fault.
/// </summary>
public class SoapFaultContext {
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
	/// Gets the code representing the fault returned by the API.
	/// </summary>
	public string FaultCode {
		get;
	}

	/// <summary>
	/// Gets the reason for the fault returned by the API.
	/// </summary>
	public string FaultString {
		get;
	}

	/// <summary>
	/// Null fault fields become empty strings, so FaultCode and FaultString are never null.
	/// </summary>
	internal SoapFaultContext(ISoapClient client, Uri uri, object? request, string? faultCode, string? faultString) {
		Client = client;
		Uri = uri;
		Request = request;
		FaultCode = faultCode ?? String.Empty;
		FaultString = faultString ?? String.Empty;
	}
}
