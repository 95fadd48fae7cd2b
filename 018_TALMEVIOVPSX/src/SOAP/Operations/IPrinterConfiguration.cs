/*
 * Describes one printer's configuration as a flat set of get/set properties named mostly in
 * capitals. Most settings are strings and numeric ones are int?. PrtName, VPSID, PRTLNAME and ACCT
 * are non-nullable strings, while every other member is nullable, so null can mark a setting that
 * holds no value. Only properties are declared, so conversion, defaults and checks belong to
 * implementing types.
 */
using System.Xml.Serialization;

namespace TALMEVIO.VPSX.SOAP.Operations;

public interface IPrinterConfiguration
{
    /// <summary>
    /// PrtName and VPSID match IPrinterRequest by name and type, so one class can satisfy both
    /// interfaces with the same two properties.
    /// </summary>
    string PrtName { get; set; }
    string VPSID { get; set; }
    string PRTLNAME { get; set; }
    string ACCT { get; set; }
    /// <summary>
    /// Numeric settings are int?, so null and 0 are different values. Code that turns null into 0
    /// loses that difference.
    /// </summary>
    int? AFFLCLNTTO { get; set; }
    string? AFFLOFFICE { get; set; }
    string? AFFLOPTS { get; set; }
    string? AFFLPRINT { get; set; }
    string? ALTPRTR { get; set; }
    /// <summary>
    /// Settings such as AUTOEJCT or HOLD are typed string?, not bool, so their text is kept as
    /// given and any conversion to bool is left to the caller.
    /// </summary>
    string? AUTOEJCT { get; set; }
    string? CLASS { get; set; }
    string? COLOR { get; set; }
    string? COMPRESS { get; set; }
    string? COMMTYPE { get; set; }
    string? CONTACT { get; set; }
    string? DEPT { get; set; }
    string? DEVTYPE { get; set; }
    string? DEVMODEL { get; set; }
    string? DEVUSER { get; set; }
    string? DEVPASS { get; set; }
    string? DIVERT { get; set; }
    string? DIVERTRSN { get; set; }
    string? DRAINED { get; set; }
    string? DRIVER { get; set; }
    string? DUPLEX { get; set; }
    string? EDEVICE { get; set; }
    string? ENCRYPT { get; set; }
    string? EKEY { get; set; }
    string? ERRACTN { get; set; }
    string? GRPNAME { get; set; }
    string? HOLD { get; set; }
    int? JOBOVLAP { get; set; }
    string? LOCATION { get; set; }
    string? MAILCSET { get; set; }
    string? MAILFNAM { get; set; }
    string? MAILFROM { get; set; }
    string? MAILOPTS { get; set; }
    int? MAILSIZE { get; set; }
    string? MAILTO { get; set; }
    string? REPLYTO { get; set; }
    string? MCONOPTS { get; set; }
    string? MFPXTADDR { get; set; }
    string? NOTMAIL { get; set; }
    int? NOTLEVEL { get; set; }
    string? FORM { get; set; }
    string? FFSEQ { get; set; }
    string? NLSEQ { get; set; }
    string? PCMDSTRT { get; set; }
    string? PCMDEND { get; set; }
    string? PJL { get; set; }
    string? PJLOPTS { get; set; }
    string? PPDFILE { get; set; }
    string? PULLPRINT { get; set; }
    string? MOBILEPRINT { get; set; }
    string? PRTROPTS { get; set; }
    string? QUEUE { get; set; }
    int? QTIME { get; set; }
    int? RETAIN { get; set; }
    int? RETRY { get; set; }
    string? SEPAR { get; set; }
    string? SEPNAME { get; set; }
    string? SEPRESTART { get; set; }
    string? SNMP { get; set; }
    string? SNMPCOMM { get; set; }
    /// <summary>
    /// SNMPVPSXVERSION and SNMPVERSION are two separate int? members, and setting one does not
    /// change the other.
    /// </summary>
    int? SNMPVPSXVERSION { get; set; }
    int? SNMPVERSION { get; set; }
    string? SNMPREADUSER { get; set; }
    string? SNMPAUTHPROT { get; set; }
    string? SNMPAUTHTYPE { get; set; }
    string? SNMPAUTHPSWD { get; set; }
    string? SNMPPRIVPROT { get; set; }
    string? SNMPPRIVTYPE { get; set; }
    string? SNMPPRIVPSWD { get; set; }
    string? SNMPCONTEXT { get; set; }
    string? SSLOPTS { get; set; }
    string? STAPLE { get; set; }
    int? TCPDISC { get; set; }
    string? TCPHOST { get; set; }
    string? TCPALTHOST { get; set; }
    string? TCPFAMILY { get; set; }
    string? TCPALTFAMILY { get; set; }
    int? TCPCTO { get; set; }
    int? TCPMRD { get; set; }
    string? TCPOPTS { get; set; }
    string? TCPPRTR { get; set; }
    int? TCPRPORT { get; set; }
    string? TRACE { get; set; }
    /// <summary>
    /// FILTER1 to FILTER9 each pair with an F1DTYPE-style and an F1ARGS-style member of the same
    /// number, giving nine numbered triples. The number in the name is the only link between the
    /// three, so adding or moving a slot means changing all three.
    /// </summary>
    string? FILTER1 { get; set; }
    string? F1DTYPE { get; set; }
    string? F1ARGS { get; set; }
    string? FILTER2 { get; set; }
    string? F2DTYPE { get; set; }
    string? F2ARGS { get; set; }
    string? FILTER3 { get; set; }
    string? F3DTYPE { get; set; }
    string? F3ARGS { get; set; }
    string? FILTER4 { get; set; }
    string? F4DTYPE { get; set; }
    string? F4ARGS { get; set; }
    string? FILTER5 { get; set; }
    string? F5DTYPE { get; set; }
    string? F5ARGS { get; set; }
    string? FILTER6 { get; set; }
    string? F6DTYPE { get; set; }
    string? F6ARGS { get; set; }
    string? FILTER7 { get; set; }
    string? F7DTYPE { get; set; }
    string? F7ARGS { get; set; }
    string? FILTER8 { get; set; }
    string? F8DTYPE { get; set; }
    string? F8ARGS { get; set; }
    string? FILTER9 { get; set; }
    string? F9DTYPE { get; set; }
    string? F9ARGS { get; set; }
    string? VPSX2VPSX { get; set; }
    string? WINCOLOR { get; set; }
    string? WINDUPLEX { get; set; }
    string? WINORIENT { get; set; }
    string? WINPAPER { get; set; }
    string? WINOPTS { get; set; }
    string? VWCOPTS { get; set; }
    string? ZPLCHAR { get; set; }
    int? MAXKBPS { get; set; }
    string? UDATA1 { get; set; }
    string? UDATA2 { get; set; }
    string? UDATA3 { get; set; }
    string? UDATA4 { get; set; }
    string? USRPROPS { get; set; }
    /// <summary>
    /// DevDescSNMP and DevDescKWD break the capitals pattern, and implementers must still match
    /// these names exactly.
    /// </summary>
    string? DevDescSNMP { get; set; }
    string? DevDescKWD { get; set; }
    string? BEACONTYPE { get; set; }
    string? IBEACONUUID { get; set; }
    string? IBEACONUUIDDEFAULT { get; set; }
    /// <summary>
    /// IBEACONMAJOR and IBEACONMINOR are int?, while the related IBEACONUUID members are strings.
    /// </summary>
    int? IBEACONMAJOR { get; set; }
    int? IBEACONMINOR { get; set; }
    string? PJLPASS { get; set; }
}
