/*
 * Shared SOAP pieces: UTF-8 byte prefix and suffix that wrap a message body in a SOAP envelope,
 * plus namespace URI strings.
 */
using System.Text;

namespace TALMEVIO.VPSX.SOAP;

public class Constants
{
    /// <summary>
    /// A body written between BeginEnvelope and EndEnvelope forms a whole envelope; GetBytes adds
    /// no byte-order mark.
    /// </summary>
    public static readonly byte[] BeginEnvelope = Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"utf-8\"?>\r\n<SOAP-ENV:Envelope xmlns:SOAP-ENV=\"http://schemas.xmlsoap.org/soap/envelope/\">\r\n   <SOAP-ENV:Body>\r\n      ");

    public static readonly byte[] EndEnvelope = Encoding.UTF8.
        GetBytes("\r\n   </SOAP-ENV:Body>\r\n</SOAP-ENV:Envelope>");

    public const string TalmevioNs = "http://www.talmevio.com";
    public const string MfpSecureNs = "http://mfpsecure.talmevio.com";
    public const string XsdNs = "http://www.w3.org/2001/XMLSchema";
    public const string XsiNs = "http://www.w3.org/2001/XMLSchema-instance";
    public const string SoapEnvNs = "http://schemas.xmlsoap.org/soap/envelope/";
}
