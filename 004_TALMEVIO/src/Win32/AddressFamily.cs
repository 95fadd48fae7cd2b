using System;

namespace TALMEVIO.Win32;

/// <summary>
/// https://learn.microsoft.com/en-us/windows-hardware/drivers/ddi/wdm/ns-wdm-_rdpdr_client_address
/// </summary>
/// <remarks>
/// Family of the remote client's address. AF_INET is IPv4 address family. AF_INET6 is IPv6 address family. For more information, click on the following link.
/// </remarks>
public enum AddressFamily : UInt32
{
    /// <summary>
    /// Values are not in numeric order; they are matched by number, so order does not matter.
    /// </summary>
    Unspecified     = 0,
    IPv4            = 2,

    /// <summary>
    /// From Microsoft:
    ///  IPv6 addresses are 16 bytes, and so need 8 WORD entries in rgbAddress, the remainder of rgbAddress (23 WORD entries) are unused.
    /// </summary>
    IPv6            = 23,

    /// <summary>
    /// https://learn.microsoft.com/en-us/windows/desktop/api/ws2def/ns-ws2def-sockaddr_in
    /// </summary>
    AppleTalk       = 16,
    /// <summary>
    /// Shares nothing with the IPv4 or IPv6 layout of ClientAddress.
    /// </summary>
    IRDA            = 26,
    Bluetooth       = 32,

    IPX             = 6,
    NetBios         = 17,
}
