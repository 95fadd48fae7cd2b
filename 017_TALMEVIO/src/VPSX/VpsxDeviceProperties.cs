/*
 * Device capability flags stored in a uint, with one bit each, so a device's properties are an OR
 * of members. The names after User09 are aliases for the same bits, not new bits. Because aliases
 * share values, ToString on such a value may print either name.
 */
namespace TALMEVIO.VPSX
{
    using System;

    [Flags]
    public enum VpsxDeviceProperties : uint
    {
        None = 0,
        Color = 1 << 0,
        Duplex = 1 << 1,
        PullPrint = 1 << 2,
        Staple = 1 << 3,
        PersonalQ = 1 << 4,
        Vpsx2Vpsx = 1 << 5,
        XtBox = 1 << 6,
        Beacon = 1 << 7,
        MobilePrint = 1 << 8,
        AffiliatePrint = 1 << 9,
        /// <summary>
        /// User bits start at 1 &lt;&lt; 16, so bits 10 to 15 have no name. For example, User01 |
        /// Color is 0x10001.
        /// </summary>
        User01 = 1 << 16,
        User02 = 1 << 17,
        User03 = 1 << 18,
        User04 = 1 << 19,
        User05 = 1 << 20,
        User06 = 1 << 21,
        User07 = 1 << 22,
        User08 = 1 << 23,
        User09 = 1 << 24,
        // Names used by callers for the same bits.
        IsColor = Color,
        IsDuplex = Duplex,
        IsPullPrint = PullPrint,
        Pullprint = PullPrint,
        IsStaple = Staple,
        IsPersonalQ = PersonalQ,
        IsMobilePrint = MobilePrint,
        UserProp01 = User01,
        UserProp02 = User02,
        UserProp03 = User03,
        UserProp04 = User04,
        UserProp05 = User05,
        UserProp06 = User06,
        UserProp07 = User07,
        UserProp08 = User08,
        UserProp09 = User09,
        /// <summary>
        /// UserPropA to UserPropI map in order onto User01 to User09, the same bits as UserProp01
        /// to UserProp09.
        /// </summary>
        UserPropA = User01,
        UserPropB = User02,
        UserPropC = User03,
        UserPropD = User04,
        UserPropE = User05,
        UserPropF = User06,
        UserPropG = User07,
        UserPropH = User08,
        UserPropI = User09
    }
}
