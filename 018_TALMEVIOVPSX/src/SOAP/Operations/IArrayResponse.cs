/*
 * Exposes a response's items as an array. The out parameter makes it covariant, so a response of a
 * derived item type can be used as one of its base type.
 */
namespace TALMEVIO.VPSX.SOAP.Operations;

public interface IArrayResponse<out TStruct>
{
    TStruct[] GetItems();
}
