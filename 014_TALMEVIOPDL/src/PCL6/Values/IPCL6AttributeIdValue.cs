/*
 * A value that exposes the attribute ID it holds as an integer.
 */
namespace TALMEVIO.PDL.PCL6.Values;

public interface IPCL6AttributeIdValue : IPCL6Value
{
    int GetRawAttributeID();
}
