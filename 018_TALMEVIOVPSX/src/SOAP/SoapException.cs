using TALMEVIO.VPSX.Exceptions;

namespace TALMEVIO.VPSX.SOAP;

/// <summary>
/// Base exception for a SOAP exchange that did not give the expected response, either because the
/// reply held neither the response nor a fault or because the API returned a fault.
/// </summary>
/// <seealso cref="SoapFaultException" />
public class SoapException : VPSXException {
	public SoapException(string message, Exception innerException = null) : base(message, innerException) {
	}
}
