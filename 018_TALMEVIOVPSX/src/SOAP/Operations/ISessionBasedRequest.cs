/*
 * Marks a request that carries a SessID session string.
 */
namespace TALMEVIO.VPSX.SOAP.Operations;

public interface ISessionBasedRequest
{
    string SessID { get; set; }
}
