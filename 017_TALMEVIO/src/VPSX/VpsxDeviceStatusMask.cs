/*
 * Device condition flags, one bit each from 0x01 to 0x100, so several conditions can be set
 * together in one uint.
 */
namespace TALMEVIO.VPSX
{
    using System;

    [Flags]
    public enum VpsxDeviceStatusMask : uint
    {
        None = 0,
        AttentionRequired = 0x01,
        Offline = 0x02,
        PaperJam = 0x04,
        DoorOpen = 0x08,
        NoToner = 0x10,
        TonerLow = 0x20,
        NoPaper = 0x40,
        PaperLow = 0x80,
        NoResponse = 0x100
    }
}
