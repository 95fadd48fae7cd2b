/*
 * Adds a printer name to a server-targeted request, so it carries both VPSID and PrtName.
 */
namespace TALMEVIO.VPSX.SOAP.Operations;

public interface IPrinterRequest : IPrintServerRequest
{
    string PrtName { get; set; }
}
