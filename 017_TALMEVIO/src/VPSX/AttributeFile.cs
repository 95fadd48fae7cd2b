/*
 * Wraps a case-insensitive IniFile that holds job attributes as global key/value strings, and
 * exposes them as typed properties. Construction parses a file or reader and then captures
 * _initialValues from the parsed globals. The parameterless constructor followed by ParseAsync
 * takes the same two steps asynchronously. Getters go through GetAttribute, GetAttributeAsInt,
 * GetAttributeAsBool or GetAttributeAsDateTime and fall back to null, 0, false or
 * DateTime.MinValue when a key is absent. Setters write text back through the SetAttribute
 * overloads, which format ints and dates with the invariant culture and booleans as "Yes" or "No",
 * so IsTrue and ToDateTime read them back.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Threading.Tasks;
using TALMEVIO.IO;

namespace TALMEVIO.VPSX
{
    /// <summary>
    /// Every public property goes through the private helpers below, so the text format of a key is
    /// decided only in the SetAttribute overloads, IsTrue and ToDateTime.
    /// </summary>
    public class AttributeFile
    {
        /// <summary>
        /// Every constructor assigns this store, so ParseAsync can parse into it without a null
        /// check.
        /// </summary>
        private IniFile _iniFile;
        /// <summary>
        /// Holds what GetGlobalValues returned right after the most recent parse; ParseAsync
        /// reassigns it, and only GetInitialValue reads it.
        /// </summary>
        private Dictionary<string, string> _initialValues;

        /// <summary>
        /// ToDateTime and the DateTime SetAttribute overload share this format, so written times
        /// read back. It is 24-hour time with seconds, a space, the full month name, the day and a
        /// four-digit year. The invariant culture keeps month names English. Fractions of a second
        /// are not part of the format and are lost on a round trip.
        /// </summary>
        public const string DATE_TIME_FORMAT = "HH:mm:ss MMMM/dd/yyyy";

        /// <summary>
        /// The reader is disposed as soon as Init returns. A missing file throws from the
        /// StreamReader constructor before any field is set.
        /// </summary>
        public AttributeFile(string path_)
        {
            using (StreamReader reader = new StreamReader(path_))
            {
                this.Init(reader);
            }
        }

        /// <summary>
        /// The reader belongs to the caller: it is parsed here but not disposed, so the caller must
        /// close it.
        /// </summary>
        public AttributeFile(StreamReader reader_)
        {
            this.Init(reader_);
        }

        /// <summary>
        /// An empty attribute file, to be filled by <see cref="ParseAsync"/>.
        /// </summary>
        public AttributeFile()
        {
            // Setting CaseSensitive now means it already applies when ParseAsync later reads into
            // this same store.
            _iniFile = new IniFile() { CaseSensitive = false };
            // Taken from the still-empty store; this is only refreshed when ParseAsync completes.
            _initialValues = _iniFile.GetGlobalValues();
        }

        /// <summary>
        /// Opens and fully parses the file asynchronously, then closes it; as with the path
        /// constructor, the snapshot of initial values is taken right after parsing.
        /// </summary>
        public async Task ParseAsync(string path_)
        {
            // The reader is disposed whether the awaited parse completes or throws; if it throws,
            // _initialValues keeps its earlier value.
            using (StreamReader reader = new StreamReader(path_))
            {
                await _iniFile.ParseAsync(reader);
            }
            // Taken after the using block, so it reflects the fully parsed file rather than a
            // partly read one.
            _initialValues = _iniFile.GetGlobalValues();
        }

        /// <summary>
        /// Shared by both synchronous constructors. It creates a fresh store, parses the whole
        /// reader and then records the initial values, in that order so the captured values include
        /// the parsed data.
        /// </summary>
        private void Init(StreamReader reader_)
        {
            // The object initializer sets CaseSensitive before Parse runs, so the case setting is
            // in force while the file is read.
            _iniFile = new IniFile() { CaseSensitive = false };
            _iniFile.Parse(reader_);
            _initialValues = _iniFile.GetGlobalValues();
        }

        /// <summary>
        /// Returns the stored text, or default_ when TryGetGlobalString reports the key absent.
        /// Every string property passes null, so absent keys read as null.
        /// </summary>
        private string GetAttribute(string attr_, string default_ = null)
        {
            string value;
            if (_iniFile.TryGetGlobalString(attr_, out value))
            {
                return value;
            }
            return default_;
        }

        /// <summary>
        /// When TryGetGlobalInt returns false, the out value is discarded and default_ is returned.
        /// Every int property passes 0, so a missing key, a value that fails to parse and a stored
        /// 0 all read the same.
        /// </summary>
        private int GetAttributeAsInt(string attr_, int default_ = 0)
        {
            Int32 value = 0;
            if (_iniFile.TryGetGlobalInt(attr_, out value))
            {
                return value;
            }
            return default_;
        }

        /// <summary>
        /// The default applies only when the key is absent. A present key is judged by IsTrue, so
        /// text such as "true" or "no" reads as false.
        /// </summary>
        private bool GetAttributeAsBool(string attr_, bool default_ = false)
        {
            string value;
            if (_iniFile.TryGetGlobalString(attr_, out value))
            {
                return IsTrue(value);
            }
            return default_;
        }

        /// <summary>
        /// A missing key, "N/A" and text that does not match DATE_TIME_FORMAT all yield
        /// DateTime.MinValue, so callers check for MinValue instead of catching exceptions.
        /// </summary>
        private DateTime GetAttributeAsDateTime(string attr_)
        {
            string value;
            if (_iniFile.TryGetGlobalString(attr_, out value))
            {
                return ToDateTime(value);
            }
            return DateTime.MinValue;
        }

        /// <summary>
        /// Every typed overload funnels into this one, so the text stored here is exactly what the
        /// getters later parse.
        /// </summary>
        private void SetAttribute(string attr_, string value_)
        {
            _iniFile.SetGlobalValue(attr_, value_);
        }

        /// <summary>
        /// The invariant culture keeps the written number independent of the thread culture; for
        /// example, -5 is written as "-5".
        /// </summary>
        private void SetAttribute(string attr_, int value_)
        {
            _iniFile.SetGlobalValue(attr_, value_.ToString(CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// Written in DATE_TIME_FORMAT so ToDateTime can read it back, to the same second.
        /// </summary>
        private void SetAttribute(string attr_, DateTime value_)
        {
            _iniFile.SetGlobalValue(attr_, value_.ToString(DATE_TIME_FORMAT, CultureInfo.InvariantCulture));
        }

        /// <summary>
        /// IsTrue lowercases "Yes" to "yes" and returns true, and "No" to "no" and returns false,
        /// so the boolean getters round-trip.
        /// </summary>
        private void SetAttribute(string attr_, bool value_)
        {
            _iniFile.SetGlobalValue(attr_, value_ ? "Yes" : "No");
        }

        /// <summary>
        /// Passes attr_ through _iniFile.GetKey before the lookup in _initialValues, and returns
        /// default_ when that key is not found there.
        /// </summary>
        private string GetInitialValue(string attr_, string default_ = null)
        {
            string value;
            if (_initialValues.TryGetValue(_iniFile.GetKey(attr_), out value))
            {
                return value;
            }
            return default_;
        }

        /// <summary>
        /// Accepts only "1", "y" and "yes" after lowercasing. For example, "YES" becomes "yes" and
        /// is true, while "true", "on", " yes" with a leading space, and null are all false.
        /// </summary>
        public static bool IsTrue(string val_)
        {
            if (val_ != null)
            {
                string lower = val_.ToLower();
                return lower == "1" || lower == "y" || lower == "yes";
            }
            return false;
        }

        /// <summary>
        /// Null, the literal "N/A" and any text that fails the exact parse all map to
        /// DateTime.MinValue, so no input makes this throw a format error.
        /// </summary>
        public static DateTime ToDateTime(string val_)
        {
            if (val_ != null && val_ != "N/A")
            {
                DateTime result;
                // AllowWhiteSpaces tolerates extra spaces around and inside the pattern. The
                // result has DateTimeKind.Unspecified because the format carries no zone.
                if (DateTime.TryParseExact(val_, DATE_TIME_FORMAT, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out result))
                {
                    return result;
                }
                return DateTime.MinValue;
            }

            return DateTime.MinValue;
        }

        /// <summary>
        /// Int properties read through GetAttributeAsInt with 0 as the fallback and write invariant
        /// digits, so a missing BYTES key reads as 0.
        /// </summary>
        public int Bytes
        {
            get { return this.GetAttributeAsInt("BYTES", 0); }
            set { this.SetAttribute("BYTES", value); }
        }

        /// <summary>
        /// String properties use null as the fallback. The setter hands the value, null included,
        /// straight to SetGlobalValue.
        /// </summary>
        public string Class
        {
            get { return this.GetAttribute("CLASS", null); }
            set { this.SetAttribute("CLASS", value); }
        }

        public string Classification
        {
            get { return this.GetAttribute("CLASSIF", null); }
            set { this.SetAttribute("CLASSIF", value); }
        }

        /// <summary>
        /// Boolean properties read false both for a missing key and for any text IsTrue rejects;
        /// setting one writes "Yes" or "No".
        /// </summary>
        public bool Color
        {
            get { return this.GetAttributeAsBool("COLOR", false); }
            set { this.SetAttribute("COLOR", value); }
        }

        public int Copies
        {
            get { return this.GetAttributeAsInt("COPIES", 0); }
            set { this.SetAttribute("COPIES", value); }
        }

        /// <summary>
        /// Date properties read DateTime.MinValue when CTIME is missing, "N/A" or malformed, and
        /// write the time in DATE_TIME_FORMAT without fractions of a second.
        /// </summary>
        public DateTime CreationTime
        {
            get { return this.GetAttributeAsDateTime("CTIME"); }
            set { this.SetAttribute("CTIME", value); }
        }

        public string DataType
        {
            get { return this.GetAttribute("DATATYPE", null); }
            set { this.SetAttribute("DATATYPE", value); }
        }

        public bool Duplex
        {
            get { return this.GetAttributeAsBool("DUPLEX", false); }
            set { this.SetAttribute("DUPLEX", value); }
        }

        public int EndPage
        {
            get { return this.GetAttributeAsInt("ENDPAGE", 0); }
            set { this.SetAttribute("ENDPAGE", value); }
        }

        public string Error
        {
            get { return this.GetAttribute("ERROR", null); }
            set { this.SetAttribute("ERROR", value); }
        }

        /// <summary>
        /// Same MinValue fallback as CreationTime, here for the ETIME key.
        /// </summary>
        public DateTime ErrorTime
        {
            get { return this.GetAttributeAsDateTime("ETIME"); }
            set { this.SetAttribute("ETIME", value); }
        }

        public string Filename
        {
            get { return this.GetAttribute("FILENAME", null); }
            set { this.SetAttribute("FILENAME", value); }
        }

        public string Form
        {
            get { return this.GetAttribute("FORM", null); }
            set { this.SetAttribute("FORM", value); }
        }

        public string Format
        {
            get { return this.GetAttribute("FORMAT", null); }
            set { this.SetAttribute("FORMAT", value); }
        }

        public string FormDefinition
        {
            get { return this.GetAttribute("FORMDEF", null); }
            set { this.SetAttribute("FORMDEF", value); }
        }

        public bool Hold
        {
            get { return this.GetAttributeAsBool("HOLD", false); }
            set { this.SetAttribute("HOLD", value); }
        }

        public string Host
        {
            get { return this.GetAttribute("HOST", null); }
            set { this.SetAttribute("HOST", value); }
        }

        public int IppJobId
        {
            get { return this.GetAttributeAsInt("IPPJOBID", 0); }
            set { this.SetAttribute("IPPJOBID", value); }
        }

        public string JobName
        {
            get { return this.GetAttribute("JOBNAME", null); }
            set { this.SetAttribute("JOBNAME", value); }
        }

        public int LastPage
        {
            get { return this.GetAttributeAsInt("LASTPAGE", 0); }
            set { this.SetAttribute("LASTPAGE", value); }
        }

        public string LastUser
        {
            get { return this.GetAttribute("LASTUSER", null); }
            set { this.SetAttribute("LASTUSER", value); }
        }

        public int Lines
        {
            get { return this.GetAttributeAsInt("LINES", 0); }
            set { this.SetAttribute("LINES", value); }
        }

        /// <summary>
        /// Property name and key differ: ServerIpAddress is stored under LOCIPADDR, and
        /// ClientIpAddress further down is stored under SRCIPADDR.
        /// </summary>
        public string ServerIpAddress
        {
            get { return this.GetAttribute("LOCIPADDR", null); }
            set { this.SetAttribute("LOCIPADDR", value); }
        }

        /// <summary>
        /// The email properties map to shortened keys beginning with MAIL, so match file contents
        /// by key, not by property name.
        /// </summary>
        public string EmailAcceptanceMessage
        {
            get { return this.GetAttribute("MAILACPT", null); }
            set { this.SetAttribute("MAILACPT", value); }
        }

        public string EmailBCC
        {
            get { return this.GetAttribute("MAILBCC", null); }
            set { this.SetAttribute("MAILBCC", value); }
        }

        public string EmailCC
        {
            get { return this.GetAttribute("MAILCC", null); }
            set { this.SetAttribute("MAILCC", value); }
        }

        public string EmailCharacterSet
        {
            get { return this.GetAttribute("MAILCSET", null); }
            set { this.SetAttribute("MAILCSET", value); }
        }

        public string EmailAttachmentFilename
        {
            get { return this.GetAttribute("MAILFILE", null); }
            set { this.SetAttribute("MAILFILE", value); }
        }

        public string EmailFrom
        {
            get { return this.GetAttribute("MAILFROM", null); }
            set { this.SetAttribute("MAILFROM", value); }
        }

        public string EmailReplyTo
        {
            get { return this.GetAttribute("MAILRPLY", null); }
            set { this.SetAttribute("MAILRPLY", value); }
        }

        public string EmailTo
        {
            get { return this.GetAttribute("MAILTO", null); }
            set { this.SetAttribute("MAILTO", value); }
        }

        public int NotificationLevel
        {
            get { return this.GetAttributeAsInt("NOTLEVEL", 0); }
            set { this.SetAttribute("NOTLEVEL", value); }
        }

        public string NotificationEmailAddress
        {
            get { return this.GetAttribute("NOTMAIL", null); }
            set { this.SetAttribute("NOTMAIL", value); }
        }

        public string NotificationVpsxURI
        {
            get { return this.GetAttribute("NTFYVPSX", null); }
            set { this.SetAttribute("NTFYVPSX", value); }
        }

        public string OriginatingOS
        {
            get { return this.GetAttribute("OPSYS", null); }
            set { this.SetAttribute("OPSYS", value); }
        }

        public string Origin
        {
            get { return this.GetAttribute("ORIGIN", null); }
            set { this.SetAttribute("ORIGIN", value); }
        }

        public string Owner
        {
            get { return this.GetAttribute("OWNER", null); }
            set { this.SetAttribute("OWNER", value); }
        }

        public string PageDefinition
        {
            get { return this.GetAttribute("PAGEDEF", null); }
            set { this.SetAttribute("PAGEDEF", value); }
        }

        public int Pages
        {
            get { return this.GetAttributeAsInt("PAGES", 0); }
            set { this.SetAttribute("PAGES", value); }
        }

        public string PageSize
        {
            get { return this.GetAttribute("PAGESIZE", null); }
            set { this.SetAttribute("PAGESIZE", value); }
        }

        public string PcxDocumentId
        {
            get { return this.GetAttribute("PCXDOCID", null); }
            set { this.SetAttribute("PCXDOCID", value); }
        }

        public string Printer
        {
            get { return this.GetAttribute("PRINTER", null); }
            set { this.SetAttribute("PRINTER", value); }
        }

        public int Priority
        {
            get { return this.GetAttributeAsInt("PRIORITY", 0); }
            set { this.SetAttribute("PRIORITY", value); }
        }

        public int PrintedBytes
        {
            get { return this.GetAttributeAsInt("PRTBYTES", 0); }
            set { this.SetAttribute("PRTBYTES", value); }
        }

        public bool PrintedColor
        {
            get { return this.GetAttributeAsBool("PRTCOLOR", false); }
            set { this.SetAttribute("PRTCOLOR", value); }
        }

        public int PrintedCount
        {
            get { return this.GetAttributeAsInt("PRTCOUNT", 0); }
            set { this.SetAttribute("PRTCOUNT", value); }
        }

        public bool PrintedDuplex
        {
            get { return this.GetAttributeAsBool("PRTDUPLEX", false); }
            set { this.SetAttribute("PRTDUPLEX", value); }
        }

        public int PrintedPages
        {
            get { return this.GetAttributeAsInt("PRTPAGES", 0); }
            set { this.SetAttribute("PRTPAGES", value); }
        }

        /// <summary>
        /// PrintCompletionTime uses PTIME and PrintStartTime uses STIME; all four date properties
        /// share the same MinValue fallback.
        /// </summary>
        public DateTime PrintCompletionTime
        {
            get { return this.GetAttributeAsDateTime("PTIME"); }
            set { this.SetAttribute("PTIME", value); }
        }

        /// <summary>
        /// Stored under QTIME as a plain integer, with no unit applied or range checked here; a
        /// missing key reads as 0.
        /// </summary>
        public int MaxQueueTime
        {
            get { return this.GetAttributeAsInt("QTIME", 0); }
            set { this.SetAttribute("QTIME", value); }
        }

        public bool Restart
        {
            get { return this.GetAttributeAsBool("RESTART", false); }
            set { this.SetAttribute("RESTART", value); }
        }

        public int Retain
        {
            get { return this.GetAttributeAsInt("RETAIN", 0); }
            set { this.SetAttribute("RETAIN", value); }
        }

        public int RemoteJobId
        {
            get { return this.GetAttributeAsInt("RMTJOBID", 0); }
            set { this.SetAttribute("RMTJOBID", value); }
        }

        public string RemoteQueue
        {
            get { return this.GetAttribute("RMTQUEUE", null); }
            set { this.SetAttribute("RMTQUEUE", value); }
        }

        /// <summary>
        /// The SAP properties are strings, except SAPSystemNumber, which reads SAPSYSNO as an int
        /// and yields 0 when TryGetGlobalInt fails.
        /// </summary>
        public string SAPCallback
        {
            get { return this.GetAttribute("SAPCBACK", null); }
            set { this.SetAttribute("SAPCBACK", value); }
        }

        public string SAPDepartment
        {
            get { return this.GetAttribute("SAPDEPT", null); }
            set { this.SetAttribute("SAPDEPT", value); }
        }

        public string SAPPrinterName
        {
            get { return this.GetAttribute("SAPPNAME", null); }
            set { this.SetAttribute("SAPPNAME", value); }
        }

        public string SAPRecipient
        {
            get { return this.GetAttribute("SAPRECIP", null); }
            set { this.SetAttribute("SAPRECIP", value); }
        }

        public string SAPReplyMessageGroup
        {
            get { return this.GetAttribute("SAPRMG", null); }
            set { this.SetAttribute("SAPRMG", value); }
        }

        public string SAPSpoolId
        {
            get { return this.GetAttribute("SAPSPL", null); }
            set { this.SetAttribute("SAPSPL", value); }
        }

        public string SAPSystemId
        {
            get { return this.GetAttribute("SAPSYSID", null); }
            set { this.SetAttribute("SAPSYSID", value); }
        }

        public int SAPSystemNumber
        {
            get { return this.GetAttributeAsInt("SAPSYSNO", 0); }
            set { this.SetAttribute("SAPSYSNO", value); }
        }

        public string Separator
        {
            get { return this.GetAttribute("SEPAR", null); }
            set { this.SetAttribute("SEPAR", value); }
        }

        public int SpoolId
        {
            get { return this.GetAttributeAsInt("SPOOLID", 0); }
            set { this.SetAttribute("SPOOLID", value); }
        }

        public string ClientIpAddress
        {
            get { return this.GetAttribute("SRCIPADDR", null); }
            set { this.SetAttribute("SRCIPADDR", value); }
        }

        public DateTime PrintStartTime
        {
            get { return this.GetAttributeAsDateTime("STIME"); }
            set { this.SetAttribute("STIME", value); }
        }

        /// <summary>
        /// The key is STRTPAGE, not STARTPAGE; EndPage above uses ENDPAGE.
        /// </summary>
        public int StartPage
        {
            get { return this.GetAttributeAsInt("STRTPAGE", 0); }
            set { this.SetAttribute("STRTPAGE", value); }
        }

        public string Title
        {
            get { return this.GetAttribute("TITLE", null); }
            set { this.SetAttribute("TITLE", value); }
        }

        public int TotalPages
        {
            get { return this.GetAttributeAsInt("TOTPAGES", 0); }
            set { this.SetAttribute("TOTPAGES", value); }
        }

        /// <summary>
        /// From here through PrinterGroupName the keys carry a PRT_ prefix. PrinterColor and
        /// PrinterDuplex read PRT_COLOR and PRT_DUPLEX, which are separate from PRTCOLOR and
        /// PRTDUPLEX, the keys behind PrintedColor and PrintedDuplex.
        /// </summary>
        public string PrinterId
        {
            get { return this.GetAttribute("PRT_ID", null); }
            set { this.SetAttribute("PRT_ID", value); }
        }

        public bool PrinterColor
        {
            get { return this.GetAttributeAsBool("PRT_COLOR", false); }
            set { this.SetAttribute("PRT_COLOR", value); }
        }

        public bool PrinterDuplex
        {
            get { return this.GetAttributeAsBool("PRT_DUPLEX", false); }
            set { this.SetAttribute("PRT_DUPLEX", value); }
        }

        public bool PrinterStaple
        {
            get { return this.GetAttributeAsBool("PRT_STAPLE", false); }
            set { this.SetAttribute("PRT_STAPLE", value); }
        }

        public string PrinterDriver
        {
            get { return this.GetAttribute("PRT_DRIVER", null); }
            set { this.SetAttribute("PRT_DRIVER", value); }
        }

        public string PrinterLocation
        {
            get { return this.GetAttribute("PRT_LOCATION", null); }
            set { this.SetAttribute("PRT_LOCATION", value); }
        }

        public string PrinterDepartment
        {
            get { return this.GetAttribute("PRT_DEPT", null); }
            set { this.SetAttribute("PRT_DEPT", value); }
        }

        public string PrinterContact
        {
            get { return this.GetAttribute("PRT_CONTACT", null); }
            set { this.SetAttribute("PRT_CONTACT", value); }
        }

        public string PrinterLongName
        {
            get { return this.GetAttribute("PRT_PRTLNAME", null); }
            set { this.SetAttribute("PRT_PRTLNAME", value); }
        }

        public string PrinterGroupName
        {
            get { return this.GetAttribute("PRT_GRPNAME", null); }
            set { this.SetAttribute("PRT_GRPNAME", value); }
        }

        /// <summary>
        /// UData1 to UData16 map one to one onto UDATA1 to UDATA16, as plain strings with a null
        /// fallback.
        /// </summary>
        public string UData1
        {
            get { return this.GetAttribute("UDATA1", null); }
            set { this.SetAttribute("UDATA1", value); }
        }

        public string UData2
        {
            get { return this.GetAttribute("UDATA2", null); }
            set { this.SetAttribute("UDATA2", value); }
        }

        public string UData3
        {
            get { return this.GetAttribute("UDATA3", null); }
            set { this.SetAttribute("UDATA3", value); }
        }

        public string UData4
        {
            get { return this.GetAttribute("UDATA4", null); }
            set { this.SetAttribute("UDATA4", value); }
        }

        public string UData5
        {
            get { return this.GetAttribute("UDATA5", null); }
            set { this.SetAttribute("UDATA5", value); }
        }

        public string UData6
        {
            get { return this.GetAttribute("UDATA6", null); }
            set { this.SetAttribute("UDATA6", value); }
        }

        public string UData7
        {
            get { return this.GetAttribute("UDATA7", null); }
            set { this.SetAttribute("UDATA7", value); }
        }

        public string UData8
        {
            get { return this.GetAttribute("UDATA8", null); }
            set { this.SetAttribute("UDATA8", value); }
        }

        public string UData9
        {
            get { return this.GetAttribute("UDATA9", null); }
            set { this.SetAttribute("UDATA9", value); }
        }

        public string UData10
        {
            get { return this.GetAttribute("UDATA10", null); }
            set { this.SetAttribute("UDATA10", value); }
        }

        public string UData11
        {
            get { return this.GetAttribute("UDATA11", null); }
            set { this.SetAttribute("UDATA11", value); }
        }

        public string UData12
        {
            get { return this.GetAttribute("UDATA12", null); }
            set { this.SetAttribute("UDATA12", value); }
        }

        public string UData13
        {
            get { return this.GetAttribute("UDATA13", null); }
            set { this.SetAttribute("UDATA13", value); }
        }

        public string UData14
        {
            get { return this.GetAttribute("UDATA14", null); }
            set { this.SetAttribute("UDATA14", value); }
        }

        public string UData15
        {
            get { return this.GetAttribute("UDATA15", null); }
            set { this.SetAttribute("UDATA15", value); }
        }

        public string UData16
        {
            get { return this.GetAttribute("UDATA16", null); }
            set { this.SetAttribute("UDATA16", value); }
        }

        /// <summary>
        /// These four slots use PRT_UDATA1 to PRT_UDATA4, keys separate from the UDATAn ones above.
        /// </summary>
        public string PrinterUData1
        {
            get { return this.GetAttribute("PRT_UDATA1", null); }
            set { this.SetAttribute("PRT_UDATA1", value); }
        }

        public string PrinterUData2
        {
            get { return this.GetAttribute("PRT_UDATA2", null); }
            set { this.SetAttribute("PRT_UDATA2", value); }
        }

        public string PrinterUData3
        {
            get { return this.GetAttribute("PRT_UDATA3", null); }
            set { this.SetAttribute("PRT_UDATA3", value); }
        }

        public string PrinterUData4
        {
            get { return this.GetAttribute("PRT_UDATA4", null); }
            set { this.SetAttribute("PRT_UDATA4", value); }
        }
    }
}
