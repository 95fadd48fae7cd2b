/*
 * Lets a request object supply its own SOAP action string.
 */
namespace TALMEVIO.VPSX.SOAP;

public interface ISoapActionRequest
{
    string GetSoapAction();
}
