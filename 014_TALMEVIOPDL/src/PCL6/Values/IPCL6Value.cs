/*
 * Core contract for a typed PCL6 value fed one byte at a time through ReadNext, then comparable
 * and writable.
 */
namespace TALMEVIO.PDL.PCL6.Values;

public interface IPCL6Value
{
    PCL6DataType DataType { get; }
    bool ReadNext(byte b, PCL6Options opts);
    bool IsDoneReading { get; }
    bool IsInvalid { get; }
    bool EqualsValue(IPCL6Value other);
    void Write(PCL6StreamWriter writer);
}
