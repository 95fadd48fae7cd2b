/*
 * Lets a request say whether it may be sent without a session.
 */
namespace TALMEVIO.VPSX.SOAP.Operations;

public interface IOptionalSessionBasedRequest
{
    bool IsSessionLessRequest();
}
