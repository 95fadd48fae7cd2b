/*
 * Defines string keys as compile-time constants and holds nothing else: no methods, no state, and
 * no order of use. Values come in two spellings: lowercase words, often hyphenated, such as
 * "job-id", and PascalCase words such as "DriverName". A few keys share one word and differ only
 * in letter case; the members with the "_U" suffix hold the capitalized spelling. Several groups
 * repeat one pattern with a number or prefix, such as five numbered node groups, sixteen numbered
 * "udata" keys and four "prtr-udata" keys. Callers must use these values exactly, because each one
 * is a distinct literal string.
 */
namespace TALMEVIO.IPP.Attributes;

/// <summary>
/// The class is static and holds only const fields, so it can't be instantiated. C# copies each
/// const value into every assembly that uses it, so a changed value only reaches other assemblies
/// after they are rebuilt.
/// </summary>
public static class VpsxAttributes
{
    /// <summary>
    /// Members are sorted by member name, not by value. The spelling and case of each value are
    /// part of the key, so "agent" and "AutoEject" must not be normalized to one style.
    /// </summary>
    public const string Agent = "agent";
    public const string AllNodes = "all-nodes";
    public const string ArrayMax = "arraymax";
    public const string AutoEject = "AutoEject";
    public const string Bytes = "bytes";
    public const string CancelReason = "cancel-reason";
    public const string Classif = "classif";
    public const string Color = "color";
    public const string ColorImp = "colorimp";
    public const string ColorPref = "color-pref";
    public const string Convert2Pdf = "convert2pdf";
    public const string Convert2Xps = "convert2xps";
    public const string Copies = "copies";
    /// <summary>
    /// CTime and CTimestamp are two separate keys, "ctime" and "ctimestamp". ETime, PTime and STime
    /// each have the same kind of "timestamp" partner.
    /// </summary>
    public const string CTime = "ctime";
    public const string CTimestamp = "ctimestamp";
    public const string DataType = "datatype";
    public const string Delegate = "delegate";
    public const string DelegatedJobs = "delegated-jobs";
    /// <summary>
    /// In this "dev-" group the values are shorter than the member names; for example,
    /// DeviceDescription holds "dev-desc". Search by the value, not the member name.
    /// </summary>
    public const string DeviceBinName = "dev-bin-name";
    public const string DeviceBinCapacity = "dev-bin-capacity";
    public const string DeviceConsole = "dev-console";
    public const string DeviceDescription = "dev-desc";
    public const string DeviceErrors = "dev-errors";
    public const string DeviceInterpreterDescription = "dev-interpreter-desc";
    public const string DeviceInterpreterLevel = "dev-interpreter-level";
    public const string DeviceInterpreterVersion = "dev-interpreter-version";
    public const string DeviceLanguage = "dev-language";
    public const string DevicePageCount = "dev-pagecount";
    public const string DeviceSerialNumber = "dev-serial-number";
    public const string DeviceStatus = "dev-status";
    public const string DeviceSupplyDescription = "dev-supply-desc";
    public const string DeviceSupplyRemaining = "dev-supply-remaining";
    public const string DeviceTrayCapacity = "dev-tray-capacity";
    public const string DeviceTrayLevel = "dev-tray-level";
    public const string DeviceTrayMedia = "dev-tray-media";
    public const string DeviceTrayName = "dev-tray-name";
    /// <summary>
    /// The Download, Driver, Install and Upload groups use PascalCase values with no separator,
    /// unlike the hyphenated lowercase keys around them.
    /// </summary>
    public const string DownloadFilename = "DownloadFilename";
    public const string DownloadFileSize = "DownloadFileSize";
    /// <summary>
    /// The value spells "Filetype" with a lowercase "t", while the member name uses "FileType".
    /// Only the value's spelling matters for matching.
    /// </summary>
    public const string DownloadFileType = "DownloadFiletype";
    public const string DownloadHost = "DownloadHost";
    public const string DownloadUser = "DownloadUser";
    public const string DriverCabFile = "DriverCabFile";
    public const string DriverCabHash = "DriverCabHash";
    public const string DriverCabSize = "DriverCabSize";
    public const string DriverIndexKey = "DriverIndexKey";
    public const string DriverInfFile = "DriverInfFile";
    public const string DriverInfVersion = "DriverInfVersion";
    public const string DriverName = "DriverName";
    public const string DriverOptions = "DriverOptions";
    /// <summary>
    /// "duplex", "duplexpages" and "duplex-pref" are three separate keys; one isn't a prefix form
    /// of another for any exact match.
    /// </summary>
    public const string Duplex = "duplex";
    public const string DuplexPages = "duplexpages";
    public const string DuplexPref = "duplex-pref";
    public const string EndPage = "endpage";
    public const string Error = "error";
    public const string ETime = "etime";
    public const string ETimestamp = "etimestamp";
    public const string EventInfo = "eventinfo";
    public const string EventTime = "eventtime";
    public const string EventType = "eventtype";
    public const string FFSeq = "FFSeq";
    public const string FileName = "filename";
    public const string Form = "form";
    public const string ForceDuplex = "force-duplex";
    public const string ForceMono = "force-mono";
    public const string Format = "format";
    public const string Formdef = "formdef";
    public const string GlobalId = "globalid";
    public const string Hold = "hold";
    /// <summary>
    /// Host and Host_U differ only in case: "host" and "Host". An ordinal comparison treats them as
    /// two keys, but a case-insensitive dictionary or comparison would merge them.
    /// </summary>
    public const string Host = "host";
    public const string Host_U = "Host";
    public const string IgnoreRetainedJobs = "ignore-retained-jobs";
    public const string IndexKey = "IndexKey";
    public const string InfoLevel = "InfoLevel";
    public const string InfFilename = "InfFilename";
    public const string InfLangLCIDs = "InfLangLCIDs";
    public const string InfLangTags = "InfLangTags";
    public const string InfLangRejectLCIDs = "InfLangRejectLCIDs";
    public const string InfLangRejectTags = "InfLangRejectTags";
    public const string InfVersion = "InfVersion";
    public const string InstallHost = "InstallHost";
    public const string InstallLCID = "InstallLCID";
    public const string InstallOSMajVersion = "InstallOSMajVersion";
    public const string InstallOSMinVersion = "InstallOSMinVersion";
    public const string InstallOSProdSuite = "InstallOSProdSuite";
    public const string InstallOSProdType = "InstallOSProdType";
    public const string InstallPlatform = "InstallPlatform";
    public const string InstallUser = "InstallUser";
    public const string InstallVersions = "InstallVersions";
    public const string IPPSPort = "IPPSPort";
    /// <summary>
    /// The member name and its value differ here: JobClass holds "class" and JobName holds
    /// "jobname". Code that builds keys from member names would not produce these values.
    /// </summary>
    public const string JobClass = "class";
    public const string JobId = "job-id";
    public const string JobName = "jobname";
    public const string JobOvlap = "JobOvlap";
    public const string JobQ = "jobq";
    /// <summary>
    /// The three status keys that follow put the qualifier first, for example "printed-status", so
    /// they don't share a common "job-status" prefix.
    /// </summary>
    public const string JobStatus = "job-status";
    public const string JobStatusPrinted = "printed-status";
    public const string JobStatusQueued = "queued-status";
    public const string JobStatusFailed = "failed-status";
    public const string JobUri = "job-uri";
    public const string LocalDelivery = "local-delivery";
    /// <summary>
    /// The plain "LCID" key is distinct from "InstallLCID" and "UploadLCID", and from the
    /// "InfLangLCIDs" and "InfLangRejectLCIDs" list keys.
    /// </summary>
    public const string LCID = "LCID";
    public const string LPDPort = "LPDPort";
    public const string LRSQPort = "LRSQPort";
    public const string MailBCC = "mailbcc";
    public const string MailCC = "mailcc";
    public const string MailCSet = "mailcset";
    public const string MailFile = "mailfile";
    public const string MailFrom = "mailfrom";
    public const string MailRply = "mailrply";
    public const string MailTo = "mailto";
    public const string Message = "message";
    public const string MonoImp = "monoimp";
    public const string MyJobs = "myjobs";
    public const string Network = "network";
    /// <summary>
    /// Node numbers run from 1 to 5 only. Each node has four keys: the base name plus
    /// "-tcpaccesspoint", "-tcphost" and "-fixlevel". For example, node 3's host key is
    /// "vpsx-nlbonode3-tcphost". Index 6 has no constant.
    /// </summary>
    public const string NLBOtherNode1 = "vpsx-nlbonode1";
    public const string NLBOtherNode2 = "vpsx-nlbonode2";
    public const string NLBOtherNode3 = "vpsx-nlbonode3";
    public const string NLBOtherNode4 = "vpsx-nlbonode4";
    public const string NLBOtherNode5 = "vpsx-nlbonode5";
    public const string NLBOtherNode1TcpAccessPoint = "vpsx-nlbonode1-tcpaccesspoint";
    public const string NLBOtherNode2TcpAccessPoint = "vpsx-nlbonode2-tcpaccesspoint";
    public const string NLBOtherNode3TcpAccessPoint = "vpsx-nlbonode3-tcpaccesspoint";
    public const string NLBOtherNode4TcpAccessPoint = "vpsx-nlbonode4-tcpaccesspoint";
    public const string NLBOtherNode5TcpAccessPoint = "vpsx-nlbonode5-tcpaccesspoint";
    public const string NLBOtherNode1TcpHost = "vpsx-nlbonode1-tcphost";
    public const string NLBOtherNode2TcpHost = "vpsx-nlbonode2-tcphost";
    public const string NLBOtherNode3TcpHost = "vpsx-nlbonode3-tcphost";
    public const string NLBOtherNode4TcpHost = "vpsx-nlbonode4-tcphost";
    public const string NLBOtherNode5TcpHost = "vpsx-nlbonode5-tcphost";
    public const string NLBOtherNode1FixLevel = "vpsx-nlbonode1-fixlevel";
    public const string NLBOtherNode2FixLevel = "vpsx-nlbonode2-fixlevel";
    public const string NLBOtherNode3FixLevel = "vpsx-nlbonode3-fixlevel";
    public const string NLBOtherNode4FixLevel = "vpsx-nlbonode4-fixlevel";
    public const string NLBOtherNode5FixLevel = "vpsx-nlbonode5-fixlevel";
    public const string NLSeq = "NLSeq";
    public const string NoDriverDefined = "NoDriverDefined";
    public const string NotLevel = "notlevel";
    public const string NotMail = "notmail";
    public const string NoUpdate = "NoUpdate";
    public const string OrientPref = "orient-pref";
    public const string Origin = "origin";
    public const string OSMajVersion = "OSMajVersion";
    public const string OSMinVersion = "OSMinVersion";
    public const string OSProdSuite = "OSProdSuite";
    public const string OSProdType = "OSProdType";
    public const string Owner = "owner";
    public const string Pagedef = "pagedef";
    public const string Pages = "pages";
    public const string PageSize = "pagesize";
    public const string PaperSizePref = "paper-size-pref";
    public const string PersonalQ = "personalq";
    public const string PDMFixLvl = "PDMFixLvl";
    public const string PJLOpts = "PJLOpts";
    public const string PJLSupported = "PJLSupported";
    public const string Platform = "Platform";
    /// <summary>
    /// These values are entirely uppercase ("PPDFILE", "PPDFILEHASH"), unlike the mixed-case member
    /// names PPDFile and PPDFileHash.
    /// </summary>
    public const string PPDFile = "PPDFILE";
    public const string PPDFileHash = "PPDFILEHASH";
    public const string PpqName = "ppq-name";
    public const string Printer = "printer";
    public const string PrinterHost = "PrinterHost";
    public const string PrinterLocation = "PrinterLocation";
    public const string PrinterLongName = "PrinterLongName";
    public const string PrinterManufacturer = "PrinterManufacturer";
    public const string PrinterModel = "PrinterModel";
    public const string PrinterName = "PrinterName";
    public const string PrinterOptions = "PrinterOptions";
    public const string PrinterPort = "PrinterPort";
    public const string PrinterTcpFamily = "PrinterTcpFamily";
    public const string PrinterType = "PrinterType";
    public const string PrinterURL = "PrinterURL";
    public const string PrintKeep = "print-keep";
    public const string PrintType = "print-type";
    public const string Priority = "priority";
    public const string ProductCode = "product-code";
    /// <summary>
    /// "prtbytes" and "prtpages" are separate keys from "bytes" and "pages", and also from
    /// "simplexpages" and "duplexpages".
    /// </summary>
    public const string PrtBytes = "prtbytes";
    public const string PrtPages = "prtpages";
    /// <summary>
    /// The "prtr-" group runs to PrtrUri. Member names abbreviate or expand freely; for example,
    /// PrtrMfpWorkflows holds "prtr-mfpwflows" and PrtrDevDesc holds "prtr-dev-desc".
    /// </summary>
    public const string PrtrColor = "prtr-color";
    public const string PrtrContact = "prtr-contact";
    public const string PrtrDept = "prtr-dept";
    public const string PrtrDevDesc = "prtr-dev-desc";
    public const string PrtrDevPass = "prtr-devpass";
    public const string PrtrDevType = "prtr-devtype";
    public const string PrtrDevUser = "prtr-devuser";
    public const string PrtrDevModel = "prtr-devmodel";
    public const string PrtrDnsName = "prtr-dns-name";
    public const string PrtrDriver = "prtr-driver";
    public const string PrtrDriverOptions = "prtr-driver-options";
    public const string PrtrDuplex = "prtr-duplex";
    public const string PrtrFixLevel = "prtr-fixlevel";
    public const string PrtrGroup = "prtr-group";
    public const string PrtrIpAddress = "prtr-ip-address";
    public const string PrtrLocation = "prtr-location";
    public const string PrtrLongName = "prtr-long-name";
    public const string PrtrMfpAgent = "prtr-mfpagent";
    public const string PrtrMfpRmtNet = "prtr-mfprmtnet";
    public const string PrtrMfpServer = "prtr-mfpserver";
    public const string PrtrMfpState = "prtr-mfpstate";
    public const string PrtrMfpScan = "prtr-mfpscan";
    public const string PrtrMfpScanAddOn = "prtr-mfpscanaddon";
    public const string PrtrMfpScanPro = "prtr-mfpscanpro";
    public const string PrtrMfpScanServer = "prtr-mfpscanserver";
    public const string PrtrMfpScanState = "prtr-mfpscanstate";
    public const string PrtrMfpWorkflows = "prtr-mfpwflows";
    public const string PrtrMfpXtAddr = "prtr-mfpxtaddr";
    public const string PrtrNoTouchRelease = "prtr-notouchrelease";
    public const string PrtrName = "prtr-name";
    public const string PrtrQueuedJobs = "prtr-queued-jobs";
    public const string PrtrRetainedJobs = "prtr-retained-jobs";
    public const string PrtrStaple = "prtr-staple";
    public const string PrtrStatus = "prtr-status";
    public const string PrtrStatusInfo = "prtr-status-info";
    /// <summary>
    /// Only four printer user-data keys exist, "prtr-udata1" through "prtr-udata4". The plain
    /// "udata" series goes up to 16.
    /// </summary>
    public const string PrtrUData1 = "prtr-udata1";
    public const string PrtrUData2 = "prtr-udata2";
    public const string PrtrUData3 = "prtr-udata3";
    public const string PrtrUData4 = "prtr-udata4";
    public const string PrtrUri = "prtr-uri";
    /// <summary>
    /// PRTROpts holds "PRTROpts" in uppercase with no hyphen, so it does not belong to the
    /// lowercase "prtr-" group above.
    /// </summary>
    public const string PRTROpts = "PRTROpts";
    public const string PTime = "ptime";
    public const string PTimestamp = "ptimestamp";
    public const string PullPrinters = "pullprinters";
    public const string QTime = "qtime";
    /// <summary>
    /// QTime_U holds "QTime", the capitalized partner of "qtime". As with Host_U, a
    /// case-insensitive lookup would merge the two.
    /// </summary>
    public const string QTime_U = "QTime";
    public const string Recipient = "recipient";
    public const string RemoteQueue = "RemoteQueue";
    public const string Retain = "retain";
    /// <summary>
    /// Retain_U holds "Retain", the capitalized partner of "retain".
    /// </summary>
    public const string Retain_U = "Retain";
    public const string RmtJobId = "rmtjobid";
    public const string RmtPort = "rmtport";
    public const string RmtQueue = "rmtqueue";
    public const string SapSpl = "sapspl";
    public const string ScanServer = "scanserver";
    public const string ScanState = "scanstate";
    public const string Scroll = "scroll";
    public const string Search = "search";
    public const string Separ = "separ";
    public const string SepName = "SepName";
    public const string SepRestart = "SepRestart";
    /// <summary>
    /// Separ_U holds "Separ", the capitalized partner of "separ". SepName and SepRestart are
    /// separate PascalCase keys.
    /// </summary>
    public const string Separ_U = "Separ";
    public const string Server = "server";
    public const string SimplexPages = "simplexpages";
    /// <summary>
    /// The SNMP keys are PascalCase with an uppercase "SNMP" prefix. "SNMPAuthType" and
    /// "SNMPAuthProtocol" are separate keys, and so are the Privacy pair.
    /// </summary>
    public const string SNMPAuthProtocol = "SNMPAuthProtocol";
    public const string SNMPAuthType = "SNMPAuthType";
    public const string SNMPAuthPassword = "SNMPAuthPassword";
    public const string SNMPCommunity = "SNMPCommunity";
    public const string SNMPContext = "SNMPContext";
    public const string SNMPEnabled = "SNMPEnabled";
    public const string SNMPPrivacyProtocol = "SNMPPrivacyProtocol";
    public const string SNMPPrivacyType = "SNMPPrivacyType";
    public const string SNMPPrivacyPassword = "SNMPPrivacyPassword";
    public const string SNMPReadUser = "SNMPReadUser";
    public const string SNMPVersion = "SNMPVersion";
    public const string Sort = "sort";
    public const string SortOrder = "sort-order";
    public const string SSLOpts = "SSLOpts";
    public const string State = "state";
    public const string STime = "stime";
    public const string STimestamp = "stimestamp";
    public const string StrtPage = "strtpage";
    /// <summary>
    /// These follow the numbered node pattern without a node number: "vpsx-tcpaccesspoint" against
    /// "vpsx-nlbonode1-tcpaccesspoint".
    /// </summary>
    public const string TCPAccessPoint = "vpsx-tcpaccesspoint";
    public const string TCPHost = "vpsx-tcphost";
    public const string TCPConnTimeout = "TCPConnTimeout";
    public const string TCPMissRespDetect = "TCPMissRespDetect";
    public const string TCPOpts = "TCPOpts";
    public const string Title = "title";
    public const string Trace = "Trace";
    /// <summary>
    /// The keys run from "udata1" to "udata16" with no zero-padding, so "udata10" sorts before
    /// "udata2" in an ordinal string sort.
    /// </summary>
    public const string UData1 = "udata1";
    public const string UData2 = "udata2";
    public const string UData3 = "udata3";
    public const string UData4 = "udata4";
    public const string UData5 = "udata5";
    public const string UData6 = "udata6";
    public const string UData7 = "udata7";
    public const string UData8 = "udata8";
    public const string UData9 = "udata9";
    public const string UData10 = "udata10";
    public const string UData11 = "udata11";
    public const string UData12 = "udata12";
    public const string UData13 = "udata13";
    public const string UData14 = "udata14";
    public const string UData15 = "udata15";
    public const string UData16 = "udata16";
    public const string UploadFilename = "UploadFilename";
    public const string UploadHost = "UploadHost";
    public const string UploadLang = "UploadLang";
    /// <summary>
    /// "UploadLang" and "UploadLanguage" are two separate keys, and a lookup by one won't find the
    /// other.
    /// </summary>
    public const string UploadLanguage = "UploadLanguage";
    public const string UploadLCID = "UploadLCID";
    public const string UploadOSMajVersion = "UploadOSMajVersion";
    public const string UploadOSMinVersion = "UploadOSMinVersion";
    public const string UploadPlatform = "UploadPlatform";
    public const string UploadTime = "UploadTime";
    public const string UploadUser = "UploadUser";
    public const string User = "User";
    /// <summary>
    /// "VPSXFixLvl", "vpsx-fix-level" and "vpsx-fix-level-lowest" are three distinct strings, and
    /// they also differ from "PDMFixLvl" and "prtr-fixlevel".
    /// </summary>
    public const string VPSXFixLvl = "VPSXFixLvl";
    public const string VpsxFixLevel = "vpsx-fix-level";
    public const string Workflows = "workflows";
    public const string VpsxFixLevelLowest = "vpsx-fix-level-lowest";
    public const string VPSSYSID = "VPSSYSID";
    public const string WinOpts = "WinOpts";
    public const string ZplChar = "ZplChar";
}
