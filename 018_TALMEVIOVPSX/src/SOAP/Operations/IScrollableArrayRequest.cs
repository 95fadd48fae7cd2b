/*
 * Carries ArrayMax and Scroll integers for requests that return arrays piece by piece.
 */
namespace TALMEVIO.VPSX.SOAP.Operations;

public interface IScrollableArrayRequest
{
    int ArrayMax { get; set; }
    int Scroll { get; set; }
}
