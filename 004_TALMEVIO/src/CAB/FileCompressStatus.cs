/*
 * Progress states for compressing one file, where zero means unknown.
 */
namespace TALMEVIO.CAB
{
    public enum FileCompressStatus : int
    {
        Unknown = 0,
        BeginningCompression = 1,
        CompressionComplete = 2
    }
}
