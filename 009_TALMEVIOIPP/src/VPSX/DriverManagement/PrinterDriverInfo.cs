/*
 * Holds the printer driver and connection settings returned in a printer attribute group: driver
 * files and names, port numbers, SNMP settings, option values, separator and line sequences,
 * timing values and preferences. Each property is a thin get/set pair over the inherited attribute
 * store, keyed by a wire name that often differs from the property name. The constructor registers
 * a 58-entry prototype list that gives each name its attribute type. Integer and boolean reads
 * pass 0 and false as the fallback, and text reads use GetText with no fallback argument.
 */
using TALMEVIO.IPP.Attributes;
using TALMEVIO.IPP.VPSX.Version;

namespace TALMEVIO.IPP.VPSX.DriverManagement
{
    public class PrinterDriverInfo : PrinterAttributeSet
    {
        /// <summary>
        /// Registers the static prototype list for each new instance, while the list itself is
        /// shared by all instances.
        /// </summary>
        public PrinterDriverInfo() => this.RegisterPrototypes(PrinterDriverInfo._prototypes);

        /// <summary>
        /// Builds a fresh VpsxVersion from the same "VPSXFixLvl" integer that VpsxFixLevel exposes,
        /// with 0 as the fallback. There is no matching setter, so a version is stored by assigning
        /// VpsxFixLevel.
        /// </summary>
        public VpsxVersion GetVpsxVersion()
        {
            return new VpsxVersion(this.GetInt("VPSXFixLvl", 0));
        }

        public int VpsxFixLevel
        {
            get => this.GetInt("VPSXFixLvl", 0);
            set => this.SetValue("VPSXFixLvl", (object) value);
        }

        /// <summary>
        /// The property name and the wire name differ here: DriverName is stored under
        /// "PrinterModel", which is the same key ReportPrinterInstallRequest uses for its
        /// DriverName.
        /// </summary>
        public string DriverName
        {
            get => this.GetText("PrinterModel");
            set => this.SetValue("PrinterModel", (object) value);
        }

        /// <summary>
        /// DriverOptionsName is the text value under "PrinterOptions". It is unrelated to the
        /// integer PrinterOptions property further down, which is stored under "PRTROpts".
        /// </summary>
        public string DriverOptionsName
        {
            get => this.GetText("PrinterOptions");
            set => this.SetValue("PrinterOptions", (object) value);
        }

        /// <summary>
        /// The driver key and file properties from here to DriverInfVersion use the same wire names
        /// as ReportPrinterInstallRequest. Here they are registered with the TextNoLang tag, not
        /// NameNoLang.
        /// </summary>
        public string DriverIndexKey
        {
            get => this.GetText("DriverIndexKey");
            set => this.SetValue("DriverIndexKey", (object) value);
        }

        public string DriverCabFile
        {
            get => this.GetText("DriverCabFile");
            set => this.SetValue("DriverCabFile", (object) value);
        }

        public string DriverInfFile
        {
            get => this.GetText("DriverInfFile");
            set => this.SetValue("DriverInfFile", (object) value);
        }

        public string DriverInfVersion
        {
            get => this.GetText("DriverInfVersion");
            set => this.SetValue("DriverInfVersion", (object) value);
        }

        public int DriverOptions
        {
            get => this.GetInt("DriverOptions", 0);
            set => this.SetValue("DriverOptions", (object) value);
        }

        /// <summary>
        /// UploadLCID is an integer, while UploadLanguage below is text under "UploadLang". They
        /// are separate attributes, and nothing here keeps them consistent.
        /// </summary>
        public int UploadLCID
        {
            get => this.GetInt("UploadLCID", 0);
            set => this.SetValue("UploadLCID", (object) value);
        }

        public string UploadLanguage
        {
            get => this.GetText("UploadLang");
            set => this.SetValue("UploadLang", (object) value);
        }

        /// <summary>
        /// The three port numbers are plain integers read with 0 as the fallback. A read of 0
        /// therefore cannot, by itself, tell an explicit 0 from the fallback.
        /// </summary>
        public int LpdPort
        {
            get => this.GetInt("LPDPort", 0);
            set => this.SetValue("LPDPort", (object) value);
        }

        public int LrsqPort
        {
            get => this.GetInt("LRSQPort", 0);
            set => this.SetValue("LRSQPort", (object) value);
        }

        public int IppsPort
        {
            get => this.GetInt("IPPSPort", 0);
            set => this.SetValue("IPPSPort", (object) value);
        }

        /// <summary>
        /// PrinterType and PrinterHost are text and PrinterPort is an integer. No format or range
        /// check is made on any of them.
        /// </summary>
        public string PrinterType
        {
            get => this.GetText("PrinterType");
            set => this.SetValue("PrinterType", (object) value);
        }

        public string PrinterHost
        {
            get => this.GetText("PrinterHost");
            set => this.SetValue("PrinterHost", (object) value);
        }

        public int PrinterPort
        {
            get => this.GetInt("PrinterPort", 0);
            set => this.SetValue("PrinterPort", (object) value);
        }

        /// <summary>
        /// Boolean attributes such as "SNMPEnabled" are registered through
        /// BooleanAttribute.Prototype with no value tag argument, and are read with false as the
        /// fallback.
        /// </summary>
        public bool SnmpEnabled
        {
            get => this.GetBool("SNMPEnabled", false);
            set => this.SetValue("SNMPEnabled", (object) value);
        }

        /// <summary>
        /// The SNMP text settings down to SnmpContext, including both password values, pass through
        /// GetText and SetValue unchanged, as TextNoLang strings.
        /// </summary>
        public string SnmpCommunity
        {
            get => this.GetText("SNMPCommunity");
            set => this.SetValue("SNMPCommunity", (object) value);
        }

        /// <summary>
        /// SnmpVersion is an integer attribute, not text like the SNMP settings around it.
        /// </summary>
        public int SnmpVersion
        {
            get => this.GetInt("SNMPVersion", 0);
            set => this.SetValue("SNMPVersion", (object) value);
        }

        public string SnmpReadUser
        {
            get => this.GetText("SNMPReadUser");
            set => this.SetValue("SNMPReadUser", (object) value);
        }

        public string SnmpAuthProtocol
        {
            get => this.GetText("SNMPAuthProtocol");
            set => this.SetValue("SNMPAuthProtocol", (object) value);
        }

        public string SnmpAuthType
        {
            get => this.GetText("SNMPAuthType");
            set => this.SetValue("SNMPAuthType", (object) value);
        }

        public string SnmpAuthPassword
        {
            get => this.GetText("SNMPAuthPassword");
            set => this.SetValue("SNMPAuthPassword", (object) value);
        }

        public string SnmpPrivacyProtocol
        {
            get => this.GetText("SNMPPrivacyProtocol");
            set => this.SetValue("SNMPPrivacyProtocol", (object) value);
        }

        public string SnmpPrivacyType
        {
            get => this.GetText("SNMPPrivacyType");
            set => this.SetValue("SNMPPrivacyType", (object) value);
        }

        public string SnmpPrivacyPassword
        {
            get => this.GetText("SNMPPrivacyPassword");
            set => this.SetValue("SNMPPrivacyPassword", (object) value);
        }

        public string SnmpContext
        {
            get => this.GetText("SNMPContext");
            set => this.SetValue("SNMPContext", (object) value);
        }

        public string RemoteQueue
        {
            get => this.GetText("RemoteQueue");
            set => this.SetValue("RemoteQueue", (object) value);
        }

        public string PrinterURL
        {
            get => this.GetText("PrinterURL");
            set => this.SetValue("PrinterURL", (object) value);
        }

        /// <summary>
        /// These four option values are integers under shortened wire names ("WinOpts", "SSLOpts",
        /// "PRTROpts", "TCPOpts"). This class passes them through unchanged and reads no bits from
        /// them.
        /// </summary>
        public int WindowsPrinterOptions
        {
            get => this.GetInt("WinOpts", 0);
            set => this.SetValue("WinOpts", (object) value);
        }

        public int SslOptions
        {
            get => this.GetInt("SSLOpts", 0);
            set => this.SetValue("SSLOpts", (object) value);
        }

        public int PrinterOptions
        {
            get => this.GetInt("PRTROpts", 0);
            set => this.SetValue("PRTROpts", (object) value);
        }

        public int TcpOptions
        {
            get => this.GetInt("TCPOpts", 0);
            set => this.SetValue("TCPOpts", (object) value);
        }

        public bool AutoEject
        {
            get => this.GetBool("AutoEject", false);
            set => this.SetValue("AutoEject", (object) value);
        }

        /// <summary>
        /// Both sequences are stored as text under "FFSeq" and "NLSeq". No escaping is applied, so
        /// the string that is set is exactly what SetValue receives.
        /// </summary>
        public string FormFeedSequence
        {
            get => this.GetText("FFSeq");
            set => this.SetValue("FFSeq", (object) value);
        }

        public string NewlineSequence
        {
            get => this.GetText("NLSeq");
            set => this.SetValue("NLSeq", (object) value);
        }

        public bool PjlSupported
        {
            get => this.GetBool("PJLSupported", false);
            set => this.SetValue("PJLSupported", (object) value);
        }

        public int PjlOptions
        {
            get => this.GetInt("PJLOpts", 0);
            set => this.SetValue("PJLOpts", (object) value);
        }

        /// <summary>
        /// Separator is text under "Separ" and SeparatorName is text under "SepName".
        /// SeparatorOnRestart is the boolean "SepRestart".
        /// </summary>
        public string Separator
        {
            get => this.GetText("Separ");
            set => this.SetValue("Separ", (object) value);
        }

        public string SeparatorName
        {
            get => this.GetText("SepName");
            set => this.SetValue("SepName", (object) value);
        }

        public bool SeparatorOnRestart
        {
            get => this.GetBool("SepRestart", false);
            set => this.SetValue("SepRestart", (object) value);
        }

        public int Trace
        {
            get => this.GetInt("Trace", 0);
            set => this.SetValue("Trace", (object) value);
        }

        /// <summary>
        /// The value is held as an integer attribute, not a char, so callers convert to and from a
        /// character code themselves.
        /// </summary>
        public int ZplCommandChar
        {
            get => this.GetInt("ZplChar", 0);
            set => this.SetValue("ZplChar", (object) value);
        }

        public int OverlappingJobs
        {
            get => this.GetInt("JobOvlap", 0);
            set => this.SetValue("JobOvlap", (object) value);
        }

        /// <summary>
        /// Both TCP values are plain integers with no range check, so any int, including a negative
        /// one, is handed to SetValue.
        /// </summary>
        public int TcpConnectionTimeout
        {
            get => this.GetInt("TCPConnTimeout", 0);
            set => this.SetValue("TCPConnTimeout", (object) value);
        }

        public int TcpMissingResponseDetection
        {
            get => this.GetInt("TCPMissRespDetect", 0);
            set => this.SetValue("TCPMissRespDetect", (object) value);
        }

        public string PrinterTcpFamily
        {
            get => this.GetText("PrinterTcpFamily");
            set => this.SetValue("PrinterTcpFamily", (object) value);
        }

        /// <summary>
        /// QueueTime and RetainTime use the wire names "QTime" and "Retain", and no unit or range
        /// is applied here.
        /// </summary>
        public int QueueTime
        {
            get => this.GetInt("QTime", 0);
            set => this.SetValue("QTime", (object) value);
        }

        public int RetainTime
        {
            get => this.GetInt("Retain", 0);
            set => this.SetValue("Retain", (object) value);
        }

        /// <summary>
        /// VpsxID is stored under the wire name "VPSSYSID".
        /// </summary>
        public string VpsxID
        {
            get => this.GetText("VPSSYSID");
            set => this.SetValue("VPSSYSID", (object) value);
        }

        /// <summary>
        /// These are integer attributes despite their flag-like names. They are read and written as
        /// int, not through GetBool.
        /// </summary>
        public int NoDriverDefined
        {
            get => this.GetInt("NoDriverDefined", 0);
            set => this.SetValue("NoDriverDefined", (object) value);
        }

        public int NoUpdate
        {
            get => this.GetInt("NoUpdate", 0);
            set => this.SetValue("NoUpdate", (object) value);
        }

        /// <summary>
        /// The preference attributes use lowercase hyphenated wire names. "paper-size-pref" is an
        /// integer, while the colour, duplex and orientation preferences are text registered with
        /// the Keyword tag instead of TextNoLang.
        /// </summary>
        public int PaperSizePreference
        {
            get => this.GetInt("paper-size-pref", 0);
            set => this.SetValue("paper-size-pref", (object) value);
        }

        public string ColorPreference
        {
            get => this.GetText("color-pref");
            set => this.SetValue("color-pref", (object) value);
        }

        public string DuplexPreference
        {
            get => this.GetText("duplex-pref");
            set => this.SetValue("duplex-pref", (object) value);
        }

        public string OrientationPreference
        {
            get => this.GetText("orient-pref");
            set => this.SetValue("orient-pref", (object) value);
        }

        public string PrinterLongName
        {
            get => this.GetText("PrinterLongName");
            set => this.SetValue("PrinterLongName", (object) value);
        }

        public string PrinterLocation
        {
            get => this.GetText("PrinterLocation");
            set => this.SetValue("PrinterLocation", (object) value);
        }

        /// <summary>
        /// Static and shared by every instance, with one entry for each wire name used by the
        /// properties above. Each entry pairs the name with its attribute type and, for integer and
        /// text entries, a value tag. The declared size of 58 must equal the entry count or the
        /// initializer will not compile, so adding a property means adding its entry and raising
        /// the size.
        /// </summary>
        private static readonly IAttribute[] _prototypes = new IAttribute[58]
        {
      (IAttribute) IntegerAttribute.Prototype("VPSXFixLvl", ValueTag.Integer),
      (IAttribute) TextAttribute.Prototype("PrinterModel", ValueTag.TextNoLang),
      (IAttribute) TextAttribute.Prototype("PrinterOptions", ValueTag.TextNoLang),
      (IAttribute) TextAttribute.Prototype("DriverIndexKey", ValueTag.TextNoLang),
      (IAttribute) TextAttribute.Prototype("DriverCabFile", ValueTag.TextNoLang),
      (IAttribute) TextAttribute.Prototype("DriverInfFile", ValueTag.TextNoLang),
      (IAttribute) TextAttribute.Prototype("DriverInfVersion", ValueTag.TextNoLang),
      (IAttribute) IntegerAttribute.Prototype("DriverOptions", ValueTag.Integer),
      (IAttribute) IntegerAttribute.Prototype("UploadLCID", ValueTag.Integer),
      (IAttribute) TextAttribute.Prototype("UploadLang", ValueTag.TextNoLang),
      (IAttribute) IntegerAttribute.Prototype("LPDPort", ValueTag.Integer),
      (IAttribute) IntegerAttribute.Prototype("LRSQPort", ValueTag.Integer),
      (IAttribute) IntegerAttribute.Prototype("IPPSPort", ValueTag.Integer),
      (IAttribute) TextAttribute.Prototype("PrinterType", ValueTag.TextNoLang),
      (IAttribute) TextAttribute.Prototype("PrinterHost", ValueTag.TextNoLang),
      (IAttribute) IntegerAttribute.Prototype("PrinterPort", ValueTag.Integer),
      (IAttribute) BooleanAttribute.Prototype("SNMPEnabled"),
      (IAttribute) TextAttribute.Prototype("SNMPCommunity", ValueTag.TextNoLang),
      (IAttribute) IntegerAttribute.Prototype("SNMPVersion", ValueTag.Integer),
      (IAttribute) TextAttribute.Prototype("SNMPReadUser", ValueTag.TextNoLang),
      (IAttribute) TextAttribute.Prototype("SNMPAuthProtocol", ValueTag.TextNoLang),
      (IAttribute) TextAttribute.Prototype("SNMPAuthType", ValueTag.TextNoLang),
      (IAttribute) TextAttribute.Prototype("SNMPAuthPassword", ValueTag.TextNoLang),
      (IAttribute) TextAttribute.Prototype("SNMPPrivacyProtocol", ValueTag.TextNoLang),
      (IAttribute) TextAttribute.Prototype("SNMPPrivacyType", ValueTag.TextNoLang),
      (IAttribute) TextAttribute.Prototype("SNMPPrivacyPassword", ValueTag.TextNoLang),
      (IAttribute) TextAttribute.Prototype("SNMPContext", ValueTag.TextNoLang),
      (IAttribute) TextAttribute.Prototype("RemoteQueue", ValueTag.TextNoLang),
      (IAttribute) TextAttribute.Prototype("PrinterURL", ValueTag.TextNoLang),
      (IAttribute) IntegerAttribute.Prototype("WinOpts", ValueTag.Integer),
      (IAttribute) IntegerAttribute.Prototype("SSLOpts", ValueTag.Integer),
      (IAttribute) IntegerAttribute.Prototype("PRTROpts", ValueTag.Integer),
      (IAttribute) IntegerAttribute.Prototype("TCPOpts", ValueTag.Integer),
      (IAttribute) BooleanAttribute.Prototype("AutoEject"),
      (IAttribute) TextAttribute.Prototype("FFSeq", ValueTag.TextNoLang),
      (IAttribute) TextAttribute.Prototype("NLSeq", ValueTag.TextNoLang),
      (IAttribute) BooleanAttribute.Prototype("PJLSupported"),
      (IAttribute) IntegerAttribute.Prototype("PJLOpts", ValueTag.Integer),
      (IAttribute) TextAttribute.Prototype("Separ", ValueTag.TextNoLang),
      (IAttribute) TextAttribute.Prototype("SepName", ValueTag.TextNoLang),
      (IAttribute) BooleanAttribute.Prototype("SepRestart"),
      (IAttribute) IntegerAttribute.Prototype("Trace", ValueTag.Integer),
      (IAttribute) IntegerAttribute.Prototype("ZplChar", ValueTag.Integer),
      (IAttribute) IntegerAttribute.Prototype("JobOvlap", ValueTag.Integer),
      (IAttribute) IntegerAttribute.Prototype("TCPConnTimeout", ValueTag.Integer),
      (IAttribute) IntegerAttribute.Prototype("TCPMissRespDetect", ValueTag.Integer),
      (IAttribute) TextAttribute.Prototype("PrinterTcpFamily", ValueTag.TextNoLang),
      (IAttribute) IntegerAttribute.Prototype("QTime", ValueTag.Integer),
      (IAttribute) IntegerAttribute.Prototype("Retain", ValueTag.Integer),
      (IAttribute) TextAttribute.Prototype("VPSSYSID", ValueTag.TextNoLang),
      (IAttribute) IntegerAttribute.Prototype("NoDriverDefined", ValueTag.Integer),
      (IAttribute) IntegerAttribute.Prototype("NoUpdate", ValueTag.Integer),
      (IAttribute) IntegerAttribute.Prototype("paper-size-pref", ValueTag.Integer),
      (IAttribute) TextAttribute.Prototype("color-pref", ValueTag.Keyword),
      (IAttribute) TextAttribute.Prototype("duplex-pref", ValueTag.Keyword),
      (IAttribute) TextAttribute.Prototype("orient-pref", ValueTag.Keyword),
      (IAttribute) TextAttribute.Prototype("PrinterLongName", ValueTag.TextNoLang),
      (IAttribute) TextAttribute.Prototype("PrinterLocation", ValueTag.TextNoLang)
        };
    }
}
