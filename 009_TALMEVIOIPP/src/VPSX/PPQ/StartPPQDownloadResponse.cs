/*
 * Holds the server's answer to a personal queue download: the job content goes either to a file
 * path or to a caller's stream, and the printer attributes group is held in a StartPPQPrinter.
 * DownloadPersonalQJob creates one of these responses, passes it to SendRequest, and returns the
 * same object, so the caller reads both the content and the Printer values from it. The content
 * methods pass straight through to one FileOrStreamContent. GetGroupsToEncode and CreateGroup
 * connect the Printer set to the printer attributes group. StartPPQPrinter registers typed
 * prototypes and maps its properties onto named attributes, with integers reading 0 and booleans
 * reading false when absent.
 */
using TALMEVIO.IPP.Attributes;
using TALMEVIO.IPP.VPSX.Version;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;

namespace TALMEVIO.IPP.VPSX.PPQ
{
    /// <summary>
    /// Contains a personal queue job.
    /// </summary>
    public class StartPPQDownloadResponse : Response, IMessageWithContent
    {
        /// <summary>
        /// Readonly and assigned by exactly one constructor, so each response is bound to one
        /// destination for its whole life: either a path or a stream, never both.
        /// </summary>
        private readonly FileOrStreamContent _content;

        /// <summary>
        /// Printer object in the response.
        /// </summary>
        public StartPPQPrinter Printer { get; set; } = new StartPPQPrinter();

        /// <summary>
        /// Constructs a new StartPPQDownloadResponse whose content is saved to a local file.
        /// </summary>
        /// <param name="downloadPath"></param>
        public StartPPQDownloadResponse(string downloadPath)
        {
            // IsNullOrEmpty rejects both null and "", and both cases raise ArgumentNullException.
            // An empty path therefore fails here rather than later inside the content holder.
            if (String.IsNullOrEmpty(downloadPath))
            {
                throw new ArgumentNullException("downloadPath", "The file path to download to cannot be null or empty");
            }

            // The path is only stored through FileOrStreamContent here; nothing in this
            // constructor opens or checks the file.
            _content = new FileOrStreamContent(downloadPath);
        }

        /// <summary>
        /// Constructs a new StartPPQDownloadResponse whose content is written to a stream.
        /// </summary>
        /// <param name="stream"></param>
        public StartPPQDownloadResponse(Stream stream)
        {
            // A null stream is refused up front, so every instance built with this constructor has
            // a real destination to write to.
            if (stream == null)
            {
                throw new ArgumentNullException("stream", "The stream to download to cannot be null");
            }

            _content = new FileOrStreamContent(stream);
        }

        /// <summary>
        /// Passes the target stream and chunk size unchanged to the content holder; the Int64
        /// result is whatever that holder reports.
        /// </summary>
        public Task<Int64> WriteContentToStream(System.IO.Stream stream, Int32 chunkSize)
        {
            return _content.WriteContentToStream(stream, chunkSize);
        }

        /// <summary>
        /// Uses the same content holder as WriteContentToStream, so reading and writing both act on
        /// the file or stream given to the constructor.
        /// </summary>
        public Task<Int64> ReadContentFromStream(System.IO.Stream stream)
        {
            return _content.ReadContentFromStream(stream);
        }

        /// <summary>
        /// Both the success flag and the out length come straight from the content holder; this
        /// class adds no logic of its own.
        /// </summary>
        public Boolean TryCalculateLength(out Int64 length)
        {
            return _content.TryCalculateLength(out length);
        }

        /// <summary>
        /// The base groups keep their position and Printer is appended after them. Printer is added
        /// on every call with no HasAttributes check, unlike StartPPQDownloadPrintedRequest, which
        /// adds JobAttrs only when it has attributes.
        /// </summary>
        public override List<IAttributeSet> GetGroupsToEncode()
        {
            var groups = base.GetGroupsToEncode();

            groups.Add(Printer);

            return groups;
        }

        /// <summary>
        /// During decoding, a printer attributes group is parsed into the existing Printer object
        /// rather than into a new set, so its values are ready after SendRequest completes. Every
        /// other tag falls back to the base class.
        /// </summary>
        public override IAttributeSet CreateGroup(DelimiterTag tag)
        {
            if (tag == DelimiterTag.PrinterAttrs)
            {
                // Returning the very instance that the property exposes is what makes the decoded
                // values visible through Printer.
                IAttributeSet group = Printer;

                return group;
            }

            return base.CreateGroup(tag);
        }
    }
    /// <summary>
    /// Printer object, attached to personal queue job response.
    /// </summary>
    public class StartPPQPrinter : PrinterAttributeSet
    {
        /// <summary>
        /// Static and shared by all instances. It fixes the value tag for each attribute name: text
        /// attributes use TextNoLang, numbers use Integer, and flags use BooleanAttribute.
        /// </summary>
        private static readonly IAttribute[] Prototypes = new IAttribute[]
        {
            TextAttribute.Prototype("PrinterHost", ValueTag.TextNoLang),
            TextAttribute.Prototype("PrinterType", ValueTag.TextNoLang),
            TextAttribute.Prototype("SNMPCommunity", ValueTag.TextNoLang),
            TextAttribute.Prototype("RemoteQueue", ValueTag.TextNoLang),
            TextAttribute.Prototype("FFSeq", ValueTag.TextNoLang),
            TextAttribute.Prototype("NLSeq", ValueTag.TextNoLang),
            TextAttribute.Prototype("Separ", ValueTag.TextNoLang),
            TextAttribute.Prototype("SepName", ValueTag.TextNoLang),
            TextAttribute.Prototype("PrinterTcpFamily", ValueTag.TextNoLang),
            IntegerAttribute.Prototype("VPSXFixLvl", ValueTag.Integer),
            IntegerAttribute.Prototype("PrinterPort", ValueTag.Integer),
            IntegerAttribute.Prototype("SNMPVersion", ValueTag.Integer),
            IntegerAttribute.Prototype("WinOpts", ValueTag.Integer),
            IntegerAttribute.Prototype("SSLOpts", ValueTag.Integer),
            IntegerAttribute.Prototype("PRTROpts", ValueTag.Integer),
            IntegerAttribute.Prototype("TCPOpts", ValueTag.Integer),
            IntegerAttribute.Prototype("PJLOpts", ValueTag.Integer),
            IntegerAttribute.Prototype("ZplChar", ValueTag.Integer),
            IntegerAttribute.Prototype("JobOvlap", ValueTag.Integer),
            IntegerAttribute.Prototype("TCPConnTimeout", ValueTag.Integer),
            IntegerAttribute.Prototype("TCPMissRespDetect", ValueTag.Integer),
            IntegerAttribute.Prototype("QTime", ValueTag.Integer),
            IntegerAttribute.Prototype("Retain", ValueTag.Integer),
            IntegerAttribute.Prototype("paper-size-pref", ValueTag.Integer),
            BooleanAttribute.Prototype("SNMPEnabled"),
            BooleanAttribute.Prototype("AutoEject"),
            BooleanAttribute.Prototype("PJLSupported"),
            BooleanAttribute.Prototype("SepRestart"),
            TextAttribute.Prototype("color-pref", ValueTag.TextNoLang),
            TextAttribute.Prototype("duplex-pref", ValueTag.TextNoLang),
            TextAttribute.Prototype("orient-pref", ValueTag.TextNoLang)
        };

        /// <summary>
        /// Registers the prototype list in the constructor, so every name above is known to the set
        /// before any property is read or written.
        /// </summary>
        public StartPPQPrinter()
        {
            RegisterPrototypes(Prototypes);
        }

        /// <summary>
        /// The string in each getter and setter must match a prototype name exactly, including
        /// case. Property names often differ from those strings; for example, SnmpCommunity maps to
        /// "SNMPCommunity".
        /// </summary>
        public String PrinterHost
        {
            get { return GetText("PrinterHost"); }
            set { SetValue("PrinterHost", value); }
        }
        public String PrinterType
        {
            get { return GetText("PrinterType"); }
            set { SetValue("PrinterType", value); }
        }
        public String SnmpCommunity
        {
            get { return GetText("SNMPCommunity"); }
            set { SetValue("SNMPCommunity", value); }
        }
        public String RemoteQueue
        {
            get { return GetText("RemoteQueue"); }
            set { SetValue("RemoteQueue", value); }
        }
        /// <summary>
        /// The wire name is the short form "FFSeq", not the property name; NLSeq, Separ and SepName
        /// follow the same short style.
        /// </summary>
        public String FormFeedSequence
        {
            get { return GetText("FFSeq"); }
            set { SetValue("FFSeq", value); }
        }
        public String NewlineSequence
        {
            get { return GetText("NLSeq"); }
            set { SetValue("NLSeq", value); }
        }
        public String Separator
        {
            get { return GetText("Separ"); }
            set { SetValue("Separ", value); }
        }
        public String SeparatorName
        {
            get { return GetText("SepName"); }
            set { SetValue("SepName", value); }
        }
        public String PrinterTcpFamily
        {
            get { return GetText("PrinterTcpFamily"); }
            set { SetValue("PrinterTcpFamily", value); }
        }
        public Int32 VpsxFixLevel
        {
            // Returns 0 when the attribute is missing, so a missing fix level and a fix level of 0
            // cannot be told apart.
            get { return GetInt("VPSXFixLvl", 0); }
            set { SetValue("VPSXFixLvl", value); }
        }
        /// <summary>
        /// Builds a new VpsxVersion from VpsxFixLevel on every call, so the result reflects the
        /// current attribute value. When the attribute is absent, the fix level passed in is 0.
        /// </summary>
        public VpsxVersion GetVpsxVersion()
        {
            return new VpsxVersion(VpsxFixLevel);
        }
        public Int32 PrinterPort
        {
            get { return GetInt("PrinterPort", 0); }
            set { SetValue("PrinterPort", value); }
        }
        public Int32 SnmpVersion
        {
            get { return GetInt("SNMPVersion", 0); }
            set { SetValue("SNMPVersion", value); }
        }
        public Int32 WindowsPrinterOptions
        {
            get { return GetInt("WinOpts", 0); }
            set { SetValue("WinOpts", value); }
        }
        public Int32 SslOptions
        {
            get { return GetInt("SSLOpts", 0); }
            set { SetValue("SSLOpts", value); }
        }
        public Int32 PrinterOptions
        {
            get { return GetInt("PRTROpts", 0); }
            set { SetValue("PRTROpts", value); }
        }
        public Int32 TcpOptions
        {
            get { return GetInt("TCPOpts", 0); }
            set { SetValue("TCPOpts", value); }
        }
        public Int32 PjlOptions
        {
            get { return GetInt("PJLOpts", 0); }
            set { SetValue("PJLOpts", value); }
        }
        public Int32 ZplCommandChar
        {
            get { return GetInt("ZplChar", 0); }
            set {  SetValue("ZplChar", value); }
        }
        public Int32 JobOverlap
        {
            get { return GetInt("JobOvlap", 0); }
            set { SetValue("JobOvlap", value); }
        }
        public Int32 TcpConnectionTimeout
        {
            get { return GetInt("TCPConnTimeout", 0); }
            set {  SetValue("TCPConnTimeout", value); }
        }
        public Int32 TcpMissingResponseDetection
        {
            get { return GetInt("TCPMissRespDetect", 0); }
            set { SetValue("TCPMissRespDetect", value); }
        }
        public Int32 QueueTime
        {
            get { return GetInt("QTime", 0); }
            set { SetValue("QTime", value); }
        }
        public Int32 RetainTime
        {
            get { return GetInt("Retain", 0); }
            set { SetValue("Retain", value); }
        }
        public Int32 PaperSizePreference
        {
            // Unlike most names here, this one is lowercase and hyphenated ("paper-size-pref");
            // the three text preferences below follow the same style.
            get { return GetInt("paper-size-pref", 0); }
            set { SetValue("paper-size-pref", value); }
        }
        public Boolean IsSnmpEnabled
        {
            // Booleans default to false, so a flag the server left out reads the same as one it
            // sent as false.
            get { return GetBool("SNMPEnabled", false); }
            set { SetValue("SNMPEnabled", value); }
        }
        public Boolean AutoEject
        {
            get { return GetBool("AutoEject", false); }
            set { SetValue("AutoEject", value); }
        }
        public Boolean PjlSupported
        {
            get { return GetBool("PJLSupported", false); }
            set { SetValue("PJLSupported", value); }
        }
        public Boolean SeparatorOnRestart
        {
            get { return GetBool("SepRestart", false); }
            set { SetValue("SepRestart", value); }
        }
        public String ColorPreference
        {
            // Text preferences use GetText with no fallback value, so what they return when absent
            // depends on that method.
            get { return GetText("color-pref"); }
            set { SetValue("color-pref", value); }
        }
        public String DuplexPreference
        {
            get { return GetText("duplex-pref"); }
            set { SetValue("duplex-pref", value); }
        }
        public String OrientationPreference
        {
            get { return GetText("orient-pref"); }
            set { SetValue("orient-pref", value); }
        }
    }
}
