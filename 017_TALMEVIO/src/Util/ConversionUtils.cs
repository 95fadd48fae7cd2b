/*
 * Narrows each 16-bit value to its low byte, e.g. 0x1234 becomes 0x34; output length matches
 * input.
 */
namespace TALMEVIO.Util;

public class ConversionUtils
{
    public static byte[] ShortArrayToTruncatedBytes(ushort[] shorts_)
    {
        var bytes = new byte[shorts_.Length];
        for (var i = 0;
             i < bytes.Length;
             i++)
        {
            // Only keep the lower 8 bits
            bytes[i] = (byte)(shorts_[i]);
        }

        return bytes;
    }
}
