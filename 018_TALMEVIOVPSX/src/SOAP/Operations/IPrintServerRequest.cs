/*
 * Marks a request that targets one server through its VPSID string.
 */
namespace TALMEVIO.VPSX.SOAP.Operations;

public interface IPrintServerRequest
{
    string VPSID { get; set; }
}
