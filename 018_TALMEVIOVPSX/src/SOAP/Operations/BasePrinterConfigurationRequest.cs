/*
 * Carries a full printer configuration record as flat public properties, each turned by the XML
 * serializer into an element of the same name. The record is sparse: XmlSerializer leaves out a
 * null string, and each of the 16 int? fields and 10 bool? fields has a ShouldSerialize method
 * that returns false when it has no value, so an unset field produces no element. Callers set only
 * the fields they mean to send and leave the rest null. SessID, PrtName and VPSID sit beside the
 * configuration fields in the same flat object, with no nesting.
 */
using System.Xml.Serialization;

namespace TALMEVIO.VPSX.SOAP.Operations
{
    /// <summary>
    /// Element names come straight from the property names, with their case as written (PRTLNAME is
    /// upper case, PrtName is mixed), because no attribute renames them; XML names are
    /// case-sensitive, so renaming or re-casing a property changes what is sent.
    /// </summary>
    public class BasePrinterConfigurationRequest : ISessionBasedRequest, IPrinterConfiguration, IStringPrinterLicensing, IPrinterRequest, IPrintServerRequest
    {
        /// <summary>
        /// Like every string here, SessID is written only when it is not null, so a request built
        /// without it has no SessID element.
        /// </summary>
        public string SessID { get; set; }
        public string PrtName { get; set; }
        public string VPSID { get; set; }
        /// <summary>
        /// This is a different element from PrtName above, since the two differ in spelling and
        /// case, and each is written on its own.
        /// </summary>
        public string PRTLNAME { get; set; }
        public string ACCT { get; set; }
        /// <summary>
        /// Nullable so that zero and unset stay distinct: AFFLCLNTTO = 0 writes
        /// &lt;AFFLCLNTTO&gt;0&lt;/AFFLCLNTTO&gt;, while null makes ShouldSerializeAFFLCLNTTO
        /// return false and writes nothing.
        /// </summary>
        public int? AFFLCLNTTO { get; set; }
        /// <summary>
        /// The serializer finds this by its exact name, ShouldSerialize plus the property name, so
        /// it must stay public and return bool; a misspelled name raises no error but is silently
        /// ignored, and the serializer then falls back to its default handling of a null int?.
        /// </summary>
        public bool ShouldSerializeAFFLCLNTTO() { return AFFLCLNTTO.HasValue; }
        /// <summary>
        /// String fields need no ShouldSerialize partner: XmlSerializer omits a null string but
        /// still writes an empty string as an empty element, so use null to leave a setting out and
        /// "" to send it blank.
        /// </summary>
        public string AFFLOFFICE { get; set; }
        public string AFFLOPTS { get; set; }
        public string AFFLPRINT { get; set; }
        public string ALTPRTR { get; set; }
        public string AUTOEJCT { get; set; }
        public string CLASS { get; set; }
        public string COLOR { get; set; }
        public string COMPRESS { get; set; }
        public string COMMTYPE { get; set; }
        public string CONTACT { get; set; }
        public string DEPT { get; set; }
        public string DEVTYPE { get; set; }
        public string DEVMODEL { get; set; }
        public string DEVUSER { get; set; }
        public string DEVPASS { get; set; }
        public string DIVERT { get; set; }
        public string DIVERTRSN { get; set; }
        public string DRAINED { get; set; }
        public string DRIVER { get; set; }
        public string DUPLEX { get; set; }
        public string EDEVICE { get; set; }
        public string ENCRYPT { get; set; }
        public string EKEY { get; set; }
        public string ERRACTN { get; set; }
        public string GRPNAME { get; set; }
        public string HOLD { get; set; }
        /// <summary>
        /// Same HasValue rule as the other int? fields; any new int? field needs its own matching
        /// ShouldSerialize method, or its null will not be left out.
        /// </summary>
        public int? JOBOVLAP { get; set; }
        public bool ShouldSerializeJOBOVLAP() { return JOBOVLAP.HasValue; }
        public string LOCATION { get; set; }
        public string MAILCSET { get; set; }
        public string MAILFNAM { get; set; }
        public string MAILFROM { get; set; }
        public string MAILOPTS { get; set; }
        /// <summary>
        /// MAILSIZE = 5000 gives &lt;MAILSIZE&gt;5000&lt;/MAILSIZE&gt;; no range check is made
        /// here, so a negative or very large value is sent just as it was set.
        /// </summary>
        public int? MAILSIZE { get; set; }
        public bool ShouldSerializeMAILSIZE() { return MAILSIZE.HasValue; }
        public string MAILTO { get; set; }
        public string REPLYTO { get; set; }
        public string MCONOPTS { get; set; }
        public string MFPXTADDR { get; set; }
        public string NOTMAIL { get; set; }
        public int? NOTLEVEL { get; set; }
        public bool ShouldSerializeNOTLEVEL() { return NOTLEVEL.HasValue; }
        public string FORM { get; set; }
        public string FFSEQ { get; set; }
        public string NLSEQ { get; set; }
        public string PCMDSTRT { get; set; }
        public string PCMDEND { get; set; }
        public string PJL { get; set; }
        public string PJLOPTS { get; set; }
        public string PPDFILE { get; set; }
        public string PULLPRINT { get; set; }
        public string MOBILEPRINT { get; set; }
        public string PRTROPTS { get; set; }
        public string QUEUE { get; set; }
        /// <summary>
        /// QTIME, RETAIN and RETRY follow the same pattern, and each ShouldSerialize method reads
        /// only its own property, so clearing one to null leaves the others untouched.
        /// </summary>
        public int? QTIME { get; set; }
        public bool ShouldSerializeQTIME() { return QTIME.HasValue; }
        public int? RETAIN { get; set; }
        public bool ShouldSerializeRETAIN() { return RETAIN.HasValue; }
        public int? RETRY { get; set; }
        public bool ShouldSerializeRETRY() { return RETRY.HasValue; }
        public string SEPAR { get; set; }
        public string SEPNAME { get; set; }
        public string SEPRESTART { get; set; }
        public string SNMP { get; set; }
        public string SNMPCOMM { get; set; }
        /// <summary>
        /// SNMPVPSXVERSION and SNMPVERSION are two separate nullable fields despite their similar
        /// names, and each is omitted or sent on its own.
        /// </summary>
        public int? SNMPVPSXVERSION { get; set; }
        public bool ShouldSerializeSNMPVPSXVERSION() { return SNMPVPSXVERSION.HasValue; }
        public int? SNMPVERSION { get; set; }
        public bool ShouldSerializeSNMPVERSION() { return SNMPVERSION.HasValue; }
        public string SNMPREADUSER { get; set; }
        public string SNMPAUTHPROT { get; set; }
        public string SNMPAUTHTYPE { get; set; }
        public string SNMPAUTHPSWD { get; set; }
        public string SNMPPRIVPROT { get; set; }
        public string SNMPPRIVTYPE { get; set; }
        public string SNMPPRIVPSWD { get; set; }
        public string SNMPCONTEXT { get; set; }
        public string SSLOPTS { get; set; }
        public string STAPLE { get; set; }
        public int? TCPDISC { get; set; }
        public bool ShouldSerializeTCPDISC() { return TCPDISC.HasValue; }
        public string TCPHOST { get; set; }
        public string TCPALTHOST { get; set; }
        public string TCPFAMILY { get; set; }
        public string TCPALTFAMILY { get; set; }
        public int? TCPCTO { get; set; }
        public bool ShouldSerializeTCPCTO() { return TCPCTO.HasValue; }
        public int? TCPMRD { get; set; }
        public bool ShouldSerializeTCPMRD() { return TCPMRD.HasValue; }
        public string TCPOPTS { get; set; }
        public string TCPPRTR { get; set; }
        /// <summary>
        /// TCPRPORT = 9100 yields &lt;TCPRPORT&gt;9100&lt;/TCPRPORT&gt;, while null yields no
        /// element rather than a zero port.
        /// </summary>
        public int? TCPRPORT { get; set; }
        public bool ShouldSerializeTCPRPORT() { return TCPRPORT.HasValue; }
        public string TRACE { get; set; }
        /// <summary>
        /// Nine FILTERn/FnDTYPE/FnARGS triples follow, numbered 1 to 9. Each of the 27 strings is
        /// independent, so nothing ties a triple together, and a filter's type or arguments can be
        /// sent without its name.
        /// </summary>
        public string FILTER1 { get; set; }
        public string F1DTYPE { get; set; }
        public string F1ARGS { get; set; }
        public string FILTER2 { get; set; }
        public string F2DTYPE { get; set; }
        public string F2ARGS { get; set; }
        public string FILTER3 { get; set; }
        public string F3DTYPE { get; set; }
        public string F3ARGS { get; set; }
        public string FILTER4 { get; set; }
        public string F4DTYPE { get; set; }
        public string F4ARGS { get; set; }
        public string FILTER5 { get; set; }
        public string F5DTYPE { get; set; }
        public string F5ARGS { get; set; }
        public string FILTER6 { get; set; }
        public string F6DTYPE { get; set; }
        public string F6ARGS { get; set; }
        public string FILTER7 { get; set; }
        public string F7DTYPE { get; set; }
        public string F7ARGS { get; set; }
        public string FILTER8 { get; set; }
        public string F8DTYPE { get; set; }
        public string F8ARGS { get; set; }
        public string FILTER9 { get; set; }
        public string F9DTYPE { get; set; }
        public string F9ARGS { get; set; }
        public string VPSX2VPSX { get; set; }
        public string WINCOLOR { get; set; }
        public string WINDUPLEX { get; set; }
        public string WINORIENT { get; set; }
        public string WINPAPER { get; set; }
        public string WINOPTS { get; set; }
        public string VWCOPTS { get; set; }
        public string ZPLCHAR { get; set; }
        /// <summary>
        /// MAXKBPS is int? like the TCP numbers above, so 0 is sent as a real value while null
        /// sends nothing.
        /// </summary>
        public int? MAXKBPS { get; set; }
        public bool ShouldSerializeMAXKBPS() { return MAXKBPS.HasValue; }
        public string UDATA1 { get; set; }
        public string UDATA2 { get; set; }
        public string UDATA3 { get; set; }
        public string UDATA4 { get; set; }
        public string USRPROPS { get; set; }
        /// <summary>
        /// DevDescSNMP and DevDescKWD are mixed case, so their element names are too, unlike the
        /// upper-case fields around them.
        /// </summary>
        public string DevDescSNMP { get; set; }
        public string DevDescKWD { get; set; }
        public string BEACONTYPE { get; set; }
        public string IBEACONUUID { get; set; }
        public string IBEACONUUIDDEFAULT { get; set; }
        /// <summary>
        /// IBEACONMAJOR and IBEACONMINOR are nullable ints with their own ShouldSerialize methods,
        /// whereas IBEACONUUID and IBEACONUUIDDEFAULT are strings and rely on the null-string rule.
        /// </summary>
        public int? IBEACONMAJOR { get; set; }
        public bool ShouldSerializeIBEACONMAJOR() { return IBEACONMAJOR.HasValue; }
        public int? IBEACONMINOR { get; set; }
        public bool ShouldSerializeIBEACONMINOR() { return IBEACONMINOR.HasValue; }
        public string PJLPASS { get; set; }
        /// <summary>
        /// A long run of LIC string fields begins here; as strings, each is sent as the text it
        /// holds, with no bool conversion, and null leaves it out.
        /// </summary>
        public string LICOMGR { get; set; }
        public string LICPDM { get; set; }
        public string LICLCDS2PCL { get; set; }
        public string LICLCDS2PDF { get; set; }
        public string LICLCDS2PS { get; set; }
        public string LICLCDS2AFP { get; set; }
        public string LICAFP2AFP { get; set; }
        public string LICAFP2PDF { get; set; }
        public string LICAFP2PS { get; set; }
        public string LICPCL2AFP { get; set; }
        public string LICAFP2PCL { get; set; }
        public string LICAFP2PCL6 { get; set; }
        public string LICOTF2AFP { get; set; }
        public string LICOTF2PCL { get; set; }
        public string LICOTF2PCL6 { get; set; }
        public string LICOTF2PS { get; set; }
        public string LICOTF2PDF { get; set; }
        public string LICPCL2PCL { get; set; }
        public string LICPCL2PDF { get; set; }
        public string LICIFF2AFP { get; set; }
        public string LICAFP2TIFF { get; set; }
        public string LICPCL2TIFF { get; set; }
        public string LICPDF2PDF { get; set; }
        public string LICPDF2AFP { get; set; }
        public string LICPDF2PCL { get; set; }
        public string LICPDF2PCL6 { get; set; }
        public string LICPDF2PS { get; set; }
        public string LICPDF2TXT { get; set; }
        public string LICPDF2TIFF { get; set; }
        public string LICPRES2PCL { get; set; }
        public string LICPRES2PDF { get; set; }
        public string LICPS2AFP { get; set; }
        public string LICPS2TIFF { get; set; }
        public string LICPS2PCL { get; set; }
        public string LICPS2PDF { get; set; }
        public string LICPS2PS { get; set; }
        public string LICIDB { get; set; }
        public string LICIMPRESS { get; set; }
        public string LICIMPRESSC { get; set; }
        public string LICIFF2PCL { get; set; }
        public string LICIFF2PS { get; set; }
        public string LICIFF2PDF { get; set; }
        public string LICCI { get; set; }
        public string LICEI { get; set; }
        public string LICMI { get; set; }
        public string LICSI { get; set; }
        public string LICDPE { get; set; }
        public string LICMFI { get; set; }
        public string LICWINDOWS { get; set; }
        public string LICMMD2AFP { get; set; }
        public string LICMMD2PCL { get; set; }
        public string LICMMD2PCL6 { get; set; }
        public string LICMMD2PDF { get; set; }
        public string LICMMD2PS { get; set; }
        public string LICINVMILL { get; set; }
        public string LICSECDEL { get; set; }
        public string LICXES2PCL { get; set; }
        public string LICXPS2PCL { get; set; }
        public string LICPCL62PCL6 { get; set; }
        public string LICPCL62PDF { get; set; }
        public string LICDJDE2PCL { get; set; }
        public string LICDJDE2PS { get; set; }
        public string LICDJDE2PDF { get; set; }
        public string LICDJDE2AFP { get; set; }
        public string LICXES2PS { get; set; }
        public string LICXES2PDF { get; set; }
        public string LICAFP2ZPL { get; set; }
        public string LICMMD2ZPL { get; set; }
        public string LICPCL2ZPL { get; set; }
        public string LICPDF2ZPL { get; set; }
        public string LICIFF2ZPL { get; set; }
        public string LICOTF2ZPL { get; set; }
        public string LICMFPHP { get; set; }
        public string LICMFPLEXMARK { get; set; }
        public string LICMFPRICOH { get; set; }
        public string LICMFPXEROX { get; set; }
        public string LICMFPFUJI { get; set; }
        public string LICMFPKYOCERA { get; set; }
        public string LICMFPXT { get; set; }
        public string LICMFPCANON { get; set; }
        public string LICMFPKONICA { get; set; }
        public string LICMFPSAMSUNG { get; set; }
        public string LICMFPSHARP { get; set; }
        public string LICAUDIT { get; set; }
        public string LICMOBCONN { get; set; }
        public string LICMFPSCANHP { get; set; }
        public string LICMFPSCANPROHP { get; set; }
        public string LICMFPSCANKONICA { get; set; }
        public string LICMFPSCANPROKONICA { get; set; }
        public string LICMFPSCANKYOCERA { get; set; }
        public string LICMFPSCANPROKYOCERA { get; set; }
        public string LICMFPSCANLEXMARK { get; set; }
        public string LICMFPSCANPROLEXMARK { get; set; }
        public string LICMFPSCANRICOH { get; set; }
        public string LICMFPSCANPRORICOH { get; set; }
        public string LICMFPSCANSAMSUNG { get; set; }
        public string LICMFPSCANPROSAMSUNG { get; set; }
        public string LICMFPSCANSHARP { get; set; }
        public string LICMFPSCANPROSHARP { get; set; }
        public string LICMFPSCANXEROX { get; set; }
        public string LICMFPSCANPROXEROX { get; set; }
        public string LICPDF2PRT { get; set; }
        public string LICPCL2PS { get; set; }
        public string LICENTERPRISE { get; set; }
        public string LIC1 { get; set; }
        public string LIC2 { get; set; }
        public string LIC3 { get; set; }
        public string LIC4 { get; set; }
        /// <summary>
        /// Unlike the string LIC fields, the LICHPAD fields are bool?, which XmlSerializer writes
        /// as true or false; the ShouldSerialize partner keeps an unset one out, which gives three
        /// states: absent, false and true.
        /// </summary>
        public bool? LICHPADPRINT { get; set; }
        /// <summary>
        /// LICHPADPRINT = false is still written as &lt;LICHPADPRINT&gt;false&lt;/LICHPADPRINT&gt;,
        /// because HasValue is true; only null suppresses the element.
        /// </summary>
        public bool ShouldSerializeLICHPADPRINT() { return LICHPADPRINT.HasValue; }
        public bool? LICHPADSCAN { get; set; }
        public bool ShouldSerializeLICHPADSCAN() { return LICHPADSCAN.HasValue; }
        public bool? LICHPADENTERPRISE { get; set; }
        public bool ShouldSerializeLICHPADENTERPRISE() { return LICHPADENTERPRISE.HasValue; }
        public bool? LICHPADWINDOWS { get; set; }
        public bool ShouldSerializeLICHPADWINDOWS() { return LICHPADWINDOWS.HasValue; }
        public bool? LICHPADPDM { get; set; }
        public bool ShouldSerializeLICHPADPDM() { return LICHPADPDM.HasValue; }
        public bool? LICHPADEI { get; set; }
        public bool ShouldSerializeLICHPADEI() { return LICHPADEI.HasValue; }
        public bool? LICHPADOMGR { get; set; }
        public bool ShouldSerializeLICHPADOMGR() { return LICHPADOMGR.HasValue; }
        public bool? LICHPADMI { get; set; }
        public bool ShouldSerializeLICHPADMI() { return LICHPADMI.HasValue; }
        public bool? LICHPADIDB { get; set; }
        public bool ShouldSerializeLICHPADIDB() { return LICHPADIDB.HasValue; }
        public bool? LICHPADMOBCONN { get; set; }
        /// <summary>
        /// Each of the ten bool? fields has exactly one such method; a new bool? added without one
        /// falls back to the serializer's default null handling.
        /// </summary>
        public bool ShouldSerializeLICHPADMOBCONN() { return LICHPADMOBCONN.HasValue; }
    }
}
