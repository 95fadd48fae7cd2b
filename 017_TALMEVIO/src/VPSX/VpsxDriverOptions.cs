/*
 * Driver option flags in a uint with one bit per member, so options combine by OR.
 */
namespace TALMEVIO.VPSX
{
    using System;

    [Flags]
    public enum VpsxDriverOptions : uint
    {
        None = 0x0,
        UseLpr = 0x1,
        UndocumentedOption1 = 0x2,
        HasNoModifiedOptions = 0x4,
        UndocumentedOption2 = 0x8,
        UndocumentedOption3 = 0x10,
        UndocumentedOption4 = 0x20
    }
}
