/*
 * Internal contract for values that can give a human-readable text form.
 */
namespace TALMEVIO.VPSX.DataType.Base;

internal interface IDisplayableValue
{
    public string ToDisplayString();
}
