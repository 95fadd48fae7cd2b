/*
 * Identifies TIFF by its four-byte header in either byte order; only the raw buffer is checked,
 * never the text.
 */
using System;
using System.Threading.Tasks;

namespace TALMEVIO.PDL.MetaParsers;

public class TIFFMetaParser : ILanguageTypeParser
{
    public static readonly byte[] BigEndianPrefix = new byte[] { 0x4D, 0x4D, 0x00, 0x2A }; // MM\0*
    public static readonly byte[] LittleEndianPrefix = new byte[] { 0x49, 0x49, 0x2A, 0x00 }; // II*\0

    public PDLType PDLType => PDLType.TIFF;

    public Task<bool> IsMatch(byte[] buffer, string text)
    {
        return BoolTask.From(buffer.StartsWith(BigEndianPrefix) || buffer.StartsWith(LittleEndianPrefix));
    }
}
