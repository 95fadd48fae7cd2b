/*
 * Printer communication types with EnumMember text names such as "TCPIP/IPP" for string
 * serialization. None is the zero default and maps to "NONE". Members are numbered implicitly in
 * declaration order, so inserting one shifts the numeric values of those after it.
 */
using System.Runtime.Serialization;

namespace TALMEVIO.Migration.WebApi.Models.Deployment;

public enum PrinterCommType
{
    [EnumMember(Value = "NONE")]
    None,

    [EnumMember(Value = "TCPIP/LPD")]
    TcpIpLpd,

    [EnumMember(Value = "TCPIP/SOCK")]
    TcpIpSock,

    [EnumMember(Value = "TCPIP/PJL")]
    TcpIpPjl,

    [EnumMember(Value = "TCPIP/IPP")]
    TcpIpIpp,

    [EnumMember(Value = "TCPIP/IPPS")]
    TcpIpIpps,

    [EnumMember(Value = "TCPIP/LRSQ")]
    TcpIpLrsq,

    [EnumMember(Value = "TCPIP/SECURE")]
    TcpIpSecure,

    [EnumMember(Value = "TCPIP/MAIL")]
    TcpIpMail,

    [EnumMember(Value = "TCPIP/ZPL")]
    TcpIpZpl,

    [EnumMember(Value = "TCPIP/COT")]
    TcpipCot,

    [EnumMember(Value = "PERSONALQ")]
    PersonalQ
}
