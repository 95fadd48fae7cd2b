namespace TALMEVIO.VPSX.SOAP;

/// <summary>
/// Wraps the response and/or fault of a SOAP request.
/// </summary>
/// <typeparam name="TResponse">The type of the response.</typeparam>
public class SoapResponseWrapper<TResponse>
	where TResponse : class {
	/// <summary>
	/// Null when the call returned a fault or an empty body.
	/// </summary>
	public TResponse? Response {
		get;
		internal set;
	}

	public string FaultCode {
		get;
		internal set;
	}

	public string FaultString {
		get;
		internal set;
	}
}
