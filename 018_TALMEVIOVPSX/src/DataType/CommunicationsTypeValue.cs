/*
 * Communication type codes with fixed numbers 0 to 10. None is 0, so it is the enum's default
 * value.
 */
namespace TALMEVIO.VPSX.DataType;

public enum CommunicationsTypeValue
{
    None = 0,
    TCPIP_LPD = 1,
    TCPIP_SOCK = 2,
    TCPIP_PJL = 3,
    TCPIP_IPP = 4,
    TCPIP_LRSQ = 5,
    TCPIP_SECURE = 6,
    TCPIP_MAIL = 7,
    TCPIP_ZPL = 8,
    TCPIP_COT = 9,
    PersonalQ = 10
}
