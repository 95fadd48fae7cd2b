/*
 * Contract for values that convert to an Int32, or to null when there is none.
 */
namespace TALMEVIO.VPSX.DataType.Base;

public interface IIntergerValue
{
    public Int32? ToInt32();
}
