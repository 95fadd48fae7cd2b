/*
 * Lists character encodings numbered 0 to 14 in declaration order, so the default value 0 is
 * UTF_8. Identifiers cannot hold hyphens, so each member carries its hyphenated name in a
 * Description attribute.
 */
namespace TALMEVIO.VPSX
{
    using System.ComponentModel;
    public enum CharacterSet
    {
        /// <summary>
        /// Reading the name from the Description attribute gives "UTF-8", while ToString gives
        /// "UTF_8".
        /// </summary>
        [Description("UTF-8")]
        UTF_8 = 0,
        [Description("ASCII")]
        ASCII = 1,
        [Description("PC-850")]
        PC_850 = 2,
        [Description("WINDOWS-1252")]
        WINDOWS_1252 = 3,
        [Description("ISO-8859-1")]
        ISO_8859_1 = 4,
        [Description("ISO-8859-2")]
        ISO_8859_2 = 5,
        [Description("ISO-8859-3")]
        ISO_8859_3 = 6,
        [Description("ISO-8859-4")]
        ISO_8859_4 = 7,
        [Description("ISO-8859-5")]
        ISO_8859_5 = 8,
        [Description("ISO-8859-6")]
        ISO_8859_6 = 9,
        [Description("ISO-8859-7")]
        ISO_8859_7 = 10,
        [Description("ISO-8859-8")]
        ISO_8859_8 = 11,
        [Description("ISO-8859-9")]
        ISO_8859_9 = 12,
        [Description("ISO-8859-13")]
        ISO_8859_13 = 13,
        [Description("ISO-8859-15")]
        ISO_8859_15 = 14
    }
}
