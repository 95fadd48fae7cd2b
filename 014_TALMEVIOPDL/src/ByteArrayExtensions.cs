using System.Text;

namespace TALMEVIO.PDL;

public static class ByteArrayExtensions
{
    /// <summary>
    /// Compares only the first needle.Length bytes; a haystack shorter than the needle gives false.
    /// </summary>
    public static bool StartsWith(this byte[] haystack, byte[] needle)
    {
        ArgumentNullException.ThrowIfNull(haystack);
        ArgumentNullException.ThrowIfNull(needle);

        // An empty needle throws instead of matching everything.
        if (needle.Length == 0)
        {
            throw new ArgumentException("Must provide one or more byte to look for.");
        }
        if (haystack.Length < needle.Length)
        {
            return false;
        }

        for (var i = 0; i < needle.Length; i++)
        {
            if (haystack[i] != needle[i])
            {
                return false;
            }
        }

        return true;
    }


    /// <summary>
    /// Encodings:
    /// ASCII - NegativeSign, Period, ASCII bytes, ESC@PJL, LF
    /// UTF8 - EF BB BF [ header "NegativeSign" == C2 AD, Period == C1 BE ], ESC@PJL, LF
    /// UTF16-LE - FF FE [ header "NegativeSign" == AD 00, Period == BE 00 ], ESC@PJL, LF
    /// UTF16-BE - FE FF [ header "NegativeSign" == 00 AD, Period == 00 BE ], ESC 00 @ 00 P 00 J 00 L 00, LF 00
    /// </summary>
    /// <param name="buffer"></param>
    /// <param name="offset">The offset into the buffer to start at.</param>
    /// <param name="length">Number of bytes to process from offset.</param>
    /// <param name="defaultEncoding">Default value is ASCII</param>
    /// <returns></returns>
    public static string ToEncodedString(this byte[] buffer, int offset, int length, Encoding? defaultEncoding = null)
    {
        ArgumentNullException.ThrowIfNull(buffer);

        // An offset equal to buffer.Length passes, so a zero-length read at the end returns an
        // empty string.
        if (length < 0 || length > buffer.Length)
        {
            throw new ArgumentException("Invalid length.");
        }
        else if (offset < 0 || offset > buffer.Length)
        {
            throw new ArgumentException("Invalid offset.");
        }
        else if (offset + length > buffer.Length)
        {
            throw new ArgumentException("Offset + length exceeds buffer length.");
        }

        var encoding = defaultEncoding ?? Encoding.ASCII;
        var size = 0;
        // A byte-order mark is looked for only inside the requested window and is skipped, not
        // decoded; without one the default encoding is used.
        if (length >= 3 && buffer[offset] == 0xEF
                && buffer[offset + 1] == 0xBB && buffer[offset + 2] == 0xBF)
        {
            encoding = Encoding.UTF8;
            size += 3;
        }
        else if (length >= 2 && buffer[offset] == 0xFE && buffer[offset + 1] == 0xFF)
        {
            encoding = Encoding.BigEndianUnicode;
            size += 2;
        }
        else if (length >= 2 && buffer[offset] == 0xFF && buffer[offset + 1] == 0xFE)
        {
            encoding = Encoding.Unicode;
            size += 2;
        }

        // Example: FF FE 41 00 gives size 2 and decodes 41 00 as UTF-16LE "A".
        return encoding.GetString(buffer, offset + size, length - size);
    }
}
