/*
 * Carries one job's values as flat, settable properties with no behavior, and no code in this
 * document creates or reads it, so every value comes from whoever fills it. Strings start null
 * unless given text, ints start at 0 or 1, and flags start false. Several names nearly collide and
 * a PRT_ block repeats many VpsxQueue names, so mapping data in or out must match exact names.
 */
namespace TALMEVIO.VPSX;
public class VpsxJob
{
	public int BYTES { get; set; } = 0;
	/// <summary>
	/// CLASS defaults to "A" here, while VpsxQueue.CLASS defaults to null, so a fresh job and a
	/// fresh queue never agree on it.
	/// </summary>
	public string CLASS { get; set; } = "A";
	public string CLASSIF { get; set; } = null;
	public bool COLOR { get; set; } = false;
	public int COPIES { get; set; } = 1;
	/// <summary>
	/// CTIME and STIME start null but ETIME and PTIME start as "N/A", so code testing these four
	/// for an unset value must check both forms; QTIME is an int, unlike the other time-named
	/// fields.
	/// </summary>
	public string CTIME { get; set; } = null;
	public string DATATYPE { get; set; }
	public bool DUPLEX { get; set; } = false;
	public int ENDPAGE { get; set; } = 0;
	public string ERROR { get; set; } = null;
	public string ETIME { get; set; } = "N/A";
	public string FILENAME { get; set; } = null;
	public string FORM { get; set; } = "STD";
	public string FORMAT { get; set; } = null;
	public string FORMDEF { get; set; } = null;
	public bool HOLD { get; set; } = false;
	public string HOST { get; set; } = null;
	public int IPPJOBID { get; set; } = 0;
	public string JOBNAME { get; set; } = null;
	public int LASTPAGE { get; set; } = 0;
	public string LASTUSER { get; set; } = "N/A";
	public int LINES { get; set; } = 0;
	public string LOCIPADDR { get; set; } = null;
	public string MAILACPT { get; set; } = null;
	public string MAILBCC { get; set; } = null;
	public string MAILCC { get; set; } = null;
	/// <summary>
	/// MAILCSET defaults to "UTF-8", unlike VpsxQueue.MAILCSET, which defaults to "ISO-8859-15".
	/// </summary>
	public string MAILCSET { get; set; } = "UTF-8";
	public string MAILFILE { get; set; } = null;
	public string MAILFROM { get; set; } = null;
	public string MAILRPLY { get; set; } = null;
	public string MAILTO { get; set; } = null;
	public string NOTMAIL { get; set; } = null;
	public int NOTLEVEL { get; set; } = 1;
	public string NTFYVPSX { get; set; } = null;
	public string OPSYS { get; set; } = null;
	public string ORIGIN { get; set; } = null;
	public string OWNER { get; set; } = null;
	public string PAGEDEF { get; set; } = null;
	/// <summary>
	/// PAGES and TOTPAGES start at 1 while PRTPAGES, STRTPAGE, ENDPAGE and LASTPAGE start at 0, so
	/// an untouched instance has PAGES 1 and PRTPAGES 0.
	/// </summary>
	public int PAGES { get; set; } = 1;
	public string PAGESIZE { get; set; } = null;
	public string PCXDOCID { get; set; } = null;
	public string PRINTER { get; set; } = null;
	public int PRIORITY { get; set; } = 10;
	public int PRTBYTES { get; set; } = 0;
	/// <summary>
	/// The PRT_ block mirrors VpsxQueue names (COLOR, DUPLEX, SEPAR, UDATA1 to UDATA4 and so on),
	/// but types and defaults differ: PRT_SEPRESTART is a string where VpsxQueue.SEPRESTART is a
	/// bool, and PRT_SEPAR, PRT_SEPNAME and PRT_DEVTYPE start null where the queue uses "N",
	/// "default" and "txt"; no shown code copies between them.
	/// </summary>
	public bool PRT_COLOR { get; set; } = false;
	public string PRT_CONTACT { get; set; } = null;
	public string PRT_DEPT { get; set; } = null;
	public string PRT_DEVMODEL { get; set; } = null;
	public string PRT_DEVTYPE { get; set; } = null;
	public string PRT_DRIVER { get; set; } = null;
	public bool PRT_DUPLEX { get; set; } = false;
	public string PRT_GRPNAME { get; set; } = null;
	public string PRT_ID { get; set; } = null;
	public string PRT_LOCATION { get; set; } = null;
	public string PRT_PCMDEND { get; set; } = null;
	public string PRT_PCMDSTRT { get; set; } = null;
	public string PRT_PRTLNAME { get; set; } = null;
	public string PRT_SEPAR { get; set; } = null;
	public string PRT_SEPNAME { get; set; } = null;
	public string PRT_SEPRESTART { get; set; } = null;
	public bool PRT_STAPLE { get; set; } = false;
	public string PRT_UDATA1 { get; set; } = null;
	public string PRT_UDATA2 { get; set; } = null;
	public string PRT_UDATA3 { get; set; } = null;
	public string PRT_UDATA4 { get; set; } = null;
	public string PRT_WINCOLOR { get; set; } = null;
	public string PRT_WINDUPLEX { get; set; } = null;
	public string PRT_WINPAPER { get; set; } = null;
	public string PRT_WINORIENT { get; set; } = null;
	public int PRTCOUNT { get; set; } = 0;
	/// <summary>
	/// PRTCOLOR and PRTDUPLEX are separate from PRT_COLOR and PRT_DUPLEX above and from COLOR and
	/// DUPLEX; all six start false, and setting one never changes another.
	/// </summary>
	public bool PRTCOLOR { get; set; } = false;
	public bool PRTDUPLEX { get; set; } = false;
	public int PRTPAGES { get; set; } = 0;
	public string PTIME { get; set; } = "N/A";
	public int QTIME { get; set; } = 0;
	public bool RESTART { get; set; } = false;
	public int RETAIN { get; set; } = 0;
	public int RMTJOBID { get; set; } = 0;
	public string RMTQUEUE { get; set; } = null;
	public string SAPCBACK { get; set; } = null;
	public string SAPDEPT { get; set; } = null;
	public string SAPPNAME { get; set; } = null;
	public string SAPRECIP { get; set; } = null;
	public string SAPRMG { get; set; } = null;
	public string SAPSPL { get; set; } = null;
	public string SAPSYSID { get; set; } = null;
	public int SAPSYSNO { get; set; } = 0;
	public string SEPAR { get; set; } = null;
	public int SPOOLID { get; set; } = 0;
	public string SRCIPADDR { get; set; } = null;
	public string STIME { get; set; } = null;
	public int STRTPAGE { get; set; } = 0;
	public string TITLE { get; set; } = null;
	public int TOTPAGES { get; set; } = 1;
	/// <summary>
	/// Sixteen UDATA slots here, against four in VpsxQueue and PRT_UDATA1 to PRT_UDATA4 above.
	/// </summary>
	public string UDATA1 { get; set; } = null;
	public string UDATA2 { get; set; } = null;
	public string UDATA3 { get; set; } = null;
	public string UDATA4 { get; set; } = null;
	public string UDATA5 { get; set; } = null;
	public string UDATA6 { get; set; } = null;
	public string UDATA7 { get; set; } = null;
	public string UDATA8 { get; set; } = null;
	public string UDATA9 { get; set; } = null;
	public string UDATA10 { get; set; } = null;
	public string UDATA11 { get; set; } = null;
	public string UDATA12 { get; set; } = null;
	public string UDATA13 { get; set; } = null;
	public string UDATA14 { get; set; } = null;
	public string UDATA15 { get; set; } = null;
	public string UDATA16 { get; set; } = null;
}
