/*
 * One-byte tags that say how each attribute value is encoded. They fall into ranges: out-of-band
 * markers in 0x10 to 0x1F, integer kinds in 0x20s, fixed binary structures in 0x30s, and character
 * strings in 0x40s.
 */
namespace TALMEVIO.IPP
{
    /// <summary>
    /// Value tag definitions
    /// </summary>
    public enum ValueTag : byte
    {
        ZeroLengthName = 0x00,

        /// <summary>
        /// Values 0x10 to 0x1F mark out-of-band values and carry no real value. Unsupported,
        /// Unknown and NoValue are named, and the rest are placeholders.
        /// </summary>
        Unsupported = 0x10,
        Unknown = 0x12,
        NoValue = 0x13,

        OutOfBand1 = 0x14,
        OutOfBand2 = 0x15,
        OutOfBand3 = 0x16,
        OutOfBand4 = 0x17,
        OutOfBand5 = 0x18,
        OutOfBand6 = 0x19,
        OutOfBand7 = 0x1A,
        OutOfBand8 = 0x1B,
        OutOfBand9 = 0x1C,
        OutOfBand10 = 0x1D,
        OutOfBand11 = 0x1E,
        OutOfBand12 = 0x1F,

        /// <summary>
        /// Integer, boolean and enum values.
        /// </summary>
        Integer = 0x21,
        Boolean = 0x22,
        Enum = 0x23,

        /// <summary>
        /// Octet strings and binary structures, plus the markers that begin and end a collection.
        /// </summary>
        OctetString = 0x30,
        DateTime = 0x31,
        Resolution = 0x32,
        RangeOfInteger = 0x33,
        BeginCollection = 0x34,
        TextWithLang = 0x35,
        NameWithLang = 0x36,
        EndCollection = 0x37,

        /// <summary>
        /// Character-string values without a language part.
        /// </summary>
        TextNoLang = 0x41,
        /// <summary>
        /// An alias that shares 0x41 with TextNoLang.
        /// </summary>
        valueTagTextWithoutLanguage = TextNoLang,
        NameNoLang = 0x42,
        Keyword = 0x44,
        Uri = 0x45,
        UriScheme = 0x46,
        Charset = 0x47,
        NaturalLang = 0x48,
        MimeType = 0x49,
        MemberAttrName = 0x4A,

        /// <summary>
        /// 0xFF is not a tag in any of the ranges above.
        /// </summary>
        InvalidValueTag = 0xFF
    }
}
