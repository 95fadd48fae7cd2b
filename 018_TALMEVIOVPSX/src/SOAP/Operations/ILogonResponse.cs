/*
 * Exposes the SessID string returned by a logon response.
 */
namespace TALMEVIO.VPSX.SOAP.Operations;

public interface ILogonResponse
{
    string SessID { get; set; }
}
