/*
 * Integer view of a value; unlike its siblings it does not extend IPCL6Value.
 */
namespace TALMEVIO.PDL.PCL6.Values;

public interface IPCL6IntegerValue
{
    long GetIntegerValue();
}
