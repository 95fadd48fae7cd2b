namespace TALMEVIO.VPSX.SOAP;

/// <summary>
/// Provedes the base exception for SOAP exceptions that occur when the API returns a fault.
/// </summary>
/// <seealso cref="SoapException" />
public class SoapFaultException : SoapException {
	public string FaultCode {
		get;
	}

	public string FaultString {
		get;
	}

	/// <summary>
	/// When faultString is null, the message falls back to one that names the fault code.
	/// </summary>
	public SoapFaultException(string faultCode, string faultString) : base(faultString ?? $"Received fault code with no fault string: {faultCode}") {
		FaultCode = faultCode;
		// FaultString itself may still be null even though the message always has text.
		FaultString = faultString;
	}
}
