/*
 * Holds one queue's settings as plain settable properties; GetQueueInfo and GetQueueInfoAsync in
 * VpsxSystemExtensions create it through VpsxIniSerializer<VpsxQueue> from the file named after
 * the queue in the printer directory. Properties without an initializer start null, 0 or false,
 * and explicit starting values such as DEVTYPE "txt" or RETRY 20 remain only where the serializer
 * does not set that property.
 */
namespace TALMEVIO.VPSX;
public class VpsxQueue
{
	public bool ACCT { get; set; } = false;
	public string ALTPRTR { get; set; }
	public bool AUTOEJECT { get; set; } = false;
	public string CLASS { get; set; } = null;
	public string COMMTYPE { get; set; }
	public bool COMPRESS { get; set; } = false;
	public string CONTACT { get; set; }
	public string DEPT { get; set; }
	public string DEVMODEL { get; set; }
	public string DEVPASS { get; set; }
	public string DEVTYPE { get; set; } = "txt";
	public string DEVUSER { get; set; }
	public bool DIVERT { get; set; } = false;
	public string DIVERTRSN { get; set; }
	public bool DRAINED { get; set; } = false;
	public string DRIVER { get; set; }
	public bool DUPLEX { get; set; } = false;
	public string EDEVICE { get; set; } = "LRSQUEUE";
	public string EKEY { get; set; } = "dynamic";
	public bool ENCRYPT { get; set; } = false;
	public string ERRACTN { get; set; } = "HOLD";
	/// <summary>
	/// Nine numbered slots, each with an FnARGS, FnDTYPE and FILTERn string, all starting null;
	/// nothing shown links the parts of one slot.
	/// </summary>
	public string F1ARGS { get; set; }
	public string F1DTYPE { get; set; }
	public string F2ARGS { get; set; }
	public string F2DTYPE { get; set; }
	public string F3ARGS { get; set; }
	public string F3DTYPE { get; set; }
	public string F4ARGS { get; set; }
	public string F4DTYPE { get; set; }
	public string F5ARGS { get; set; }
	public string F5DTYPE { get; set; }
	public string F6ARGS { get; set; }
	public string F6DTYPE { get; set; }
	public string F7ARGS { get; set; }
	public string F7DTYPE { get; set; }
	public string F8ARGS { get; set; }
	public string F8DTYPE { get; set; }
	public string F9ARGS { get; set; }
	public string F9DTYPE { get; set; }
	/// <summary>
	/// FFSEQ and NLSEQ are kept as hexadecimal digit text, not bytes; any conversion to bytes
	/// happens outside this class.
	/// </summary>
	public string FFSEQ { get; set; } = "0D0C0D";
	public string FILTER1 { get; set; }
	public string FILTER2 { get; set; }
	public string FILTER3 { get; set; }
	public string FILTER4 { get; set; }
	public string FILTER5 { get; set; }
	public string FILTER6 { get; set; }
	public string FILTER7 { get; set; }
	public string FILTER8 { get; set; }
	public string FILTER9 { get; set; }
	public string FORM { get; set; } = null;
	public string GRPNAME { get; set; }
	public bool HOLD { get; set; } = false;
	public int JOBOVLP { get; set; } = 1;
	public string LOCATION { get; set; }
	/// <summary>
	/// MAILCSET defaults to "ISO-8859-15" here but to "UTF-8" in VpsxJob.
	/// </summary>
	public string MAILCSET { get; set; } = "ISO-8859-15";
	public string MAILFROM { get; set; }
	public string MAILFNAM { get; set; }
	public int MAILOPTS { get; set; } = 0;
	public string MAILSIZE { get; set; }
	public string MAILTO { get; set; }
	public int MAXKBPS { get; set; } = 0;
	public int MCONOPTS { get; set; } = 0;
	public string MFPXTADDR { get; set; }
	public string NLSEQ { get; set; } = "0D0A";
	public string NOTMAIL { get; set; }
	public int NOTLEVEL { get; set; } = 1;
	public string PCMDEND { get; set; }
	public string PCMDSTRT { get; set; }
	public bool PJL { get; set; } = false;
	/// <summary>
	/// PJLOPTS has no initializer, as do SSLOPTS, TCPDISC, VWCOPTS and WINOPTS, so they start at 0
	/// just like the explicitly zeroed option ints.
	/// </summary>
	public int PJLOPTS { get; set; }
	public string PPDFILE { get; set; }
	public bool COLOR { get; set; } = false;
	public string PRTLNAME { get; set; }
	public string PRTNAME { get; set; }
	public int PRTROPTS { get; set; } = 0;
	public bool PULLPRINT { get; set; } = false;
	public int QTIME { get; set; } = 0;
	public string QUEUE { get; set; } = null;
	public int RETRY { get; set; } = 20;
	public int RETAIN { get; set; } = 0;
	public string REPLYTO { get; set; }
	/// <summary>
	/// SEPAR is text ("N") while SEPRESTART is a bool; VpsxJob holds PRT_SEPRESTART as a string, so
	/// copying between them needs conversion.
	/// </summary>
	public string SEPAR { get; set; } = "N";
	public string SEPNAME { get; set; } = "default";
	public bool SEPRESTART { get; set; } = false;
	public string SNMPCOMM { get; set; } = "public";
	public int SSLOPTS { get; set; }
	public bool STAPLE { get; set; } = false;
	public string TCPALTHOST { get; set; }
	public int TCPCTO { get; set; } = 20;
	public int TCPDISC { get; set; }
	public string TCPHOST { get; set; }
	public int TCPMRD { get; set; } = 0;
	public int TCPOPTS { get; set; } = 0;
	public string TCPPRTR { get; set; }
	public string TCPRPORT { get; set; }
	public int TRACE { get; set; } = 0;
	public string UDATA1 { get; set; }
	public string UDATA2 { get; set; }
	public string UDATA3 { get; set; }
	public string UDATA4 { get; set; }
	/// <summary>
	/// VPSX2VPSX and SNMP have no initializer and start false; VpsxSystem.SNMP, by contrast,
	/// defaults to true.
	/// </summary>
	public bool VPSX2VPSX { get; set; }
	public int VWCOPTS { get; set; }
	public string WINCOLOR { get; set; }
	public string WINDUPLEX { get; set; }
	public int WINOPTS { get; set; }
	public string WINORIENT { get; set; }
	public string WINPAPER { get; set; }
	/// <summary>
	/// ZPLCHAR is a string holding "10", not an int, so comparisons against it are textual.
	/// </summary>
	public string ZPLCHAR { get; set; } = "10";
	public bool SNMP { get; set; }
}
