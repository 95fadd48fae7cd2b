/*
 * Implements a single-byte Encoding where ASCII first fills the whole output and positions needing
 * this code page are then overwritten. When decoding, each byte above 127 is replaced by
 * BYTES_TO_CHARS[byte − 128]. When encoding, each char found in _charsToBytes, built once in the
 * static constructor, is replaced by its mapped byte. Because input and output positions line up
 * one-to-one, the count and max-count methods all return their input count unchanged.
 */
using System.Text;

namespace TALMEVIO.PDL;

/// <summary>
/// https://stackoverflow.com/questions/4604799/byte-array-to-ascii
/// </summary>
public class HPRoman8 : Encoding
{
    /// <summary>
    /// Indexed by byte value minus 128, covering bytes 0x80 to 0xFF; for example, byte 0xC5 is
    /// index 69, 'é', and byte 0xFF is index 127, '\0'. Keep entries aligned with _charsToBytes so
    /// encoding and decoding agree.
    /// </summary>
    public static readonly char[] BYTES_TO_CHARS = { '€', '\u0081', '\u0082', '\u0083', '\u0084', '\u0085', '\u0086', '\u0087', '\u0088', '\u0089', '\u008A', '\u008B', '\u008C', '\u008D', '\u008E', '\u008F', '\u0090', '\u0091', '\u0092', '\u0093', '\u0094', '\u0095', '\u0096', '\u0097', '\u0098', '\u0099', '\u009A', '\u009B', '\u009C', '\u009D', '\u009E', '\u009F', '\u00A0', 'À', 'Â', 'È', 'Ê', 'Ë', 'Î', 'Ï', '´', 'ˋ', 'ˆ', '¨', '˜', 'Ù', 'Û', '₤', '‾', 'Ý', 'ý', '˚', 'Ç', 'ç', 'Ñ', 'ñ', '¡', '¿', '¤', '£', '¥', '§', 'ƒ', '¢', 'â', 'ê', 'ô', 'û', 'á', 'é', 'ó', 'ú', 'à', 'è', 'ò', 'ù', 'ä', 'ë', 'ö', 'ü', 'Å', 'î', 'Ø', 'Æ', 'å', 'í', 'ø', 'æ', 'Ä', 'ì', 'Ö', 'Ü', 'É', 'ï', 'β', 'Ô', 'Á', 'Ã', 'ã', 'Ð', 'đ', 'Í', 'Ì', 'Ó', 'Ò', 'Õ', 'õ', 'Š', 'š', 'Ú', 'Ÿ', 'ÿ', 'Þ', 'þ', '·', 'μ', '¶', '¾', '\u00AD', '¼', '½', 'ª', 'º', '«', '■', '»', '±', '\0' };
    // Reverse lookup table. We take some decisions about characters that may seem to map to
    // ambiguous places, but of course it is ambiguous - we are dealing in Unicode and we map
    // to Roman-8, not the other way around, so some fallback for representing the seemingly-dropped
    // characters must be done.
    private static readonly Dictionary<char, byte> _charsToBytes;

    /// <summary>
    /// Builds the reverse map with indexer assignments, so a later line for the same char replaces
    /// an earlier one, and several chars may share one byte.
    /// </summary>
    static HPRoman8()
    {
        _charsToBytes = new Dictionary<char, byte>();
        _charsToBytes['\u0080'] = 0x80;
        _charsToBytes['\u0081'] = 0x81;
        _charsToBytes['\u0082'] = 0x82;
        _charsToBytes['\u0083'] = 0x83;
        _charsToBytes['\u0084'] = 0x84;
        _charsToBytes['\u0085'] = 0x85;
        _charsToBytes['\u0086'] = 0x86;
        _charsToBytes['\u0087'] = 0x87;
        _charsToBytes['\u0088'] = 0x88;
        _charsToBytes['\u0089'] = 0x89;
        _charsToBytes['\u008A'] = 0x8A;
        _charsToBytes['\u008B'] = 0x8B;
        _charsToBytes['\u008C'] = 0x8C;
        _charsToBytes['\u008D'] = 0x8D;
        _charsToBytes['\u008E'] = 0x8E;
        _charsToBytes['\u008F'] = 0x8F;
        _charsToBytes['\u0090'] = 0x90;
        _charsToBytes['\u0091'] = 0x91;
        _charsToBytes['\u0092'] = 0x92;
        _charsToBytes['\u0093'] = 0x93;
        _charsToBytes['\u0094'] = 0x94;
        _charsToBytes['\u0095'] = 0x95;
        _charsToBytes['\u0096'] = 0x96;
        _charsToBytes['\u0097'] = 0x97;
        _charsToBytes['\u0098'] = 0x98;
        _charsToBytes['\u0099'] = 0x99;
        _charsToBytes['\u009A'] = 0x9A;
        _charsToBytes['\u009B'] = 0x9B;
        _charsToBytes['\u009C'] = 0x9C;
        _charsToBytes['\u009D'] = 0x9D;
        _charsToBytes['\u009E'] = 0x9E;
        _charsToBytes['\u009F'] = 0x9F;
        _charsToBytes['\u00A0'] = 0xA0;
        _charsToBytes['À'] = 0xA1;
        _charsToBytes['Â'] = 0xA2;
        _charsToBytes['È'] = 0xA3;
        _charsToBytes['Ê'] = 0xA4;
        _charsToBytes['Ë'] = 0xA5;
        _charsToBytes['Î'] = 0xA6;
        _charsToBytes['Ï'] = 0xA7;
        _charsToBytes['´'] = 0xA8;
        _charsToBytes['ˋ'] = 0xA9;
        _charsToBytes['ˆ'] = 0xAA;
        _charsToBytes['¨'] = 0xAB;
        _charsToBytes['˜'] = 0xAC;
        _charsToBytes['Ù'] = 0xAD;
        _charsToBytes['Û'] = 0xAE;
        _charsToBytes['₤'] = 0xAF;
        // '¯' and '‾' both encode to 0xB0, but decoding 0xB0 yields only '‾' from BYTES_TO_CHARS;
        // the same holds for the other shared bytes (0xB3, 0xDE, 0xE4, 0xF3).
        _charsToBytes['¯'] = 0xB0;
        _charsToBytes['‾'] = 0xB0;
        _charsToBytes['Ý'] = 0xB1;
        _charsToBytes['ý'] = 0xB2;
        _charsToBytes['°'] = 0xB3;
        _charsToBytes['˚'] = 0xB3;
        _charsToBytes['Ç'] = 0xB4;
        _charsToBytes['ç'] = 0xB5;
        _charsToBytes['Ñ'] = 0xB6;
        _charsToBytes['ñ'] = 0xB7;
        _charsToBytes['¡'] = 0xB8;
        _charsToBytes['¿'] = 0xB9;
        _charsToBytes['¤'] = 0xBA;
        _charsToBytes['£'] = 0xBB;
        _charsToBytes['¥'] = 0xBC;
        _charsToBytes['§'] = 0xBD;
        _charsToBytes['ƒ'] = 0xBE;
        _charsToBytes['¢'] = 0xBF;
        _charsToBytes['â'] = 0xC0;
        _charsToBytes['ê'] = 0xC1;
        _charsToBytes['ô'] = 0xC2;
        _charsToBytes['û'] = 0xC3;
        _charsToBytes['á'] = 0xC4;
        _charsToBytes['é'] = 0xC5;
        _charsToBytes['ó'] = 0xC6;
        _charsToBytes['ú'] = 0xC7;
        _charsToBytes['à'] = 0xC8;
        _charsToBytes['è'] = 0xC9;
        _charsToBytes['ò'] = 0xCA;
        _charsToBytes['ù'] = 0xCB;
        _charsToBytes['ä'] = 0xCC;
        _charsToBytes['ë'] = 0xCD;
        _charsToBytes['ö'] = 0xCE;
        _charsToBytes['ü'] = 0xCF;
        _charsToBytes['Å'] = 0xD0;
        _charsToBytes['î'] = 0xD1;
        _charsToBytes['Ø'] = 0xD2;
        _charsToBytes['Æ'] = 0xD3;
        _charsToBytes['å'] = 0xD4;
        _charsToBytes['í'] = 0xD5;
        _charsToBytes['ø'] = 0xD6;
        _charsToBytes['æ'] = 0xD7;
        _charsToBytes['Ä'] = 0xD8;
        _charsToBytes['ì'] = 0xD9;
        _charsToBytes['Ö'] = 0xDA;
        _charsToBytes['Ü'] = 0xDB;
        _charsToBytes['É'] = 0xDC;
        _charsToBytes['ï'] = 0xDD;
        _charsToBytes['ß'] = 0xDE;
        _charsToBytes['β'] = 0xDE;
        _charsToBytes['Ô'] = 0xDF;
        _charsToBytes['Á'] = 0xE0;
        _charsToBytes['Ã'] = 0xE1;
        _charsToBytes['ã'] = 0xE2;
        _charsToBytes['Ð'] = 0xE3;
        _charsToBytes['ð'] = 0xE4;
        _charsToBytes['đ'] = 0xE4;
        _charsToBytes['Í'] = 0xE5;
        _charsToBytes['Ì'] = 0xE6;
        _charsToBytes['Ó'] = 0xE7;
        _charsToBytes['Ò'] = 0xE8;
        _charsToBytes['Õ'] = 0xE9;
        _charsToBytes['õ'] = 0xEA;
        _charsToBytes['Š'] = 0xEB;
        _charsToBytes['š'] = 0xEC;
        _charsToBytes['Ú'] = 0xED;
        _charsToBytes['Ÿ'] = 0xEE;
        _charsToBytes['ÿ'] = 0xEF;
        _charsToBytes['Þ'] = 0xF0;
        _charsToBytes['þ'] = 0xF1;
        _charsToBytes['·'] = 0xF2;
        _charsToBytes['µ'] = 0xF3;
        _charsToBytes['μ'] = 0xF3;
        _charsToBytes['¶'] = 0xF4;
        _charsToBytes['¾'] = 0xF5;
        _charsToBytes['\u00AD'] = 0xF6;
        _charsToBytes['¼'] = 0xF7;
        _charsToBytes['½'] = 0xF8;
        _charsToBytes['ª'] = 0xF9;
        _charsToBytes['º'] = 0xFA;
        _charsToBytes['«'] = 0xFB;
        _charsToBytes['■'] = 0xFC;
        _charsToBytes['»'] = 0xFD;
        _charsToBytes['±'] = 0xFE;
        _charsToBytes['\0'] = 0xFF;
        _charsToBytes['€'] = 0x80;
    }

    public HPRoman8()
        : base(1050) // Code page #1050 is HP-Roman-8.
    {
    }

    public override int GetByteCount(char[] chars, int index, int count)
    {
        // Relies on ASCII producing one byte per char, matching the one-byte-per-char writes that
        // GetBytes makes after its ASCII pass.
        return ASCII.GetByteCount(chars, index, count);
    }

    public override int GetBytes(char[] chars, int charIndex, int charCount, byte[] bytes, int byteIndex)
    {
        // Encoding.ASCII writes each non-ASCII char as '?' (0x3F); the loop then overwrites that
        // position with the mapped byte, so 'é' ends up as 0xC5. Chars absent from the map stay
        // '?'.
        var b = ASCII.GetBytes(chars, charIndex, charCount, bytes, byteIndex);
        for (int ix = 0; ix < charCount; ++ix)
        {
            var c = chars[charIndex + ix];
            // '\0' is in the map, so it is written as 0xFF rather than 0x00, matching how GetChars
            // decodes 0xFF.
            if (_charsToBytes.TryGetValue(c, out var value))
            {
                bytes[byteIndex + ix] = value;
            }
        }
        return b;
    }

    public override int GetCharCount(byte[] bytes, int index, int count)
    {
        // Each byte decodes to exactly one char.
        return count;
    }

    public override int GetChars(byte[] bytes, int byteIndex, int byteCount, char[] chars, int charIndex)
    {
        // The ASCII decoder turns bytes above 127 into '?', and the loop below replaces each of
        // those.
        var c = ASCII.GetChars(bytes, byteIndex, byteCount, chars, charIndex);
        for (int i = 0; i < byteCount; ++i)
        {
            var b = bytes[byteIndex + i];
            if (b > 127)
            {
                // Example: 0xC5 is 197, so index 197 − 128 = 69 gives 'é'; bytes 0 to 127 keep the
                // ASCII result.
                chars[charIndex + i] = BYTES_TO_CHARS[b - 128];
            }
        }
        return c;
    }

    public override int GetMaxByteCount(int charCount)
    {
        // One byte per char, so the maximum equals the char count.
        return charCount;
    }

    public override int GetMaxCharCount(int byteCount)
    {
        // One char per byte, so the maximum equals the byte count.
        return byteCount;
    }
}
