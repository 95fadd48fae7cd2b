/*
 * Combinable log category bits: each category is one bit, and All sets all 32 bits.
 */
using System;

namespace TALMEVIO.VPSX.PDM
{
    [Flags]
    public enum DrvUtilityLogType : UInt32
    {
        None = 0,
        Unsupported = 0x000000001,
        Debug = 0x000000002,
        Info = 0x000000004,
        Status = 0x000000008,
        Error = 0x000000010,
        Message = 0x000000020,
        All = 0xffffffff
    };
}
