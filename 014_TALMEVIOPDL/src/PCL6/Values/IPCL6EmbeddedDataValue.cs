/*
 * Value holding embedded data, filled by chunked Read calls and returned by GetEmbeddedData.
 */
namespace TALMEVIO.PDL.PCL6.Values;

public interface IPCL6EmbeddedDataValue : IPCL6Value
{
    int Read(byte[] buffer, int pos, int count, PCL6Options opts);
    int Length { get; }

    byte[] GetEmbeddedData();
}
