/*
 * Detects SAPGOF2 input by checking whether the raw buffer starts with either of two fixed byte
 * prefixes.
 */
using System.Threading.Tasks;

namespace TALMEVIO.PDL.MetaParsers;

public class SAPGOF2MetaParser : ILanguageTypeParser
{
    public static readonly byte[] BigEndianPrefix = [0x00, 0x2a, 0x00, 0x4d, 0x00, 0x41, 0x00, 0x4a, 0x00, 0x4f, 0x00, 0x52, 0x00, 0x3d];
    /// <summary>
    /// LittleEndianPrefix holds the same byte pairs as BigEndianPrefix with each pair's bytes
    /// swapped, and the text argument is never consulted.
    /// </summary>
    public static readonly byte[] LittleEndianPrefix = [0x2a, 0x00, 0x4d, 0x00, 0x41, 0x00, 0x4a, 0x00, 0x4f, 0x00, 0x52, 0x00, 0x3d, 0x00];

    public PDLType PDLType => PDLType.SAPGOF2;

    public Task<bool> IsMatch(byte[] buffer, string text)
    {
        return BoolTask.From(buffer.StartsWith(BigEndianPrefix) || buffer.StartsWith(LittleEndianPrefix));
    }
}
