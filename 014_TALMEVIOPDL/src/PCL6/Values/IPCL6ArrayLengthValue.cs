/*
 * A value that can be read or set as an array element count.
 */
namespace TALMEVIO.PDL.PCL6.Values;

public interface IPCL6ArrayLengthValue : IPCL6Value
{
    int GetValueAsArrayLength();

    void SetValueToArrayLength(int len);
}
