/*
 * Maps one XML reply to an object and back through XmlSerializer: each value is a nullable public
 * auto-property, filled by matching a child element's name to the property name and written back
 * under that same name. No member holds logic; the attributes set the root namespace, keep each
 * child element in no namespace and let null travel as an explicit nil element. Values split into
 * free strings, integers parsed as xs:int and LIC-prefixed flags parsed as xs:boolean, and one
 * malformed integer or flag fails the whole reply. An element the reply omits just leaves its
 * property null.
 */
using System.Xml.Serialization;

namespace TALMEVIO.VPSX.SOAP.Operations
{
    /// <summary>
    /// Only the namespace of the root element is set here; with no element name given, the root
    /// keeps the class name when this type is serialized directly, so renaming the class changes
    /// the tag a reply must use. A root in any other namespace makes Deserialize throw
    /// InvalidOperationException before any property is read.
    /// </summary>
    [XmlRoot(Namespace = "http://www.talmevio.com")]
    public class VPSX_PrinterConfigResponse : IPrinterConfiguration, IBooleanPrinterLicensing
    {
        #region Printer Configuration Properties

        /// <summary>
        /// Every property repeats this attribute pair. Unqualified form means the child element is
        /// matched and written with no namespace even though the root has one; a reply whose root
        /// declares its namespace as an unprefixed default passes that namespace on to unprefixed
        /// children, and those then match no property, so every value silently stays null.
        /// IsNullable lets a null value be written as an element marked xsi:nil instead of being
        /// left out.
        /// </summary>
        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? Revision { get; set; }

        /// <summary>
        /// The numbered warning strings are three independent elements, not a list: each fills only
        /// its own property, and a fourth numbered element in the reply has no property, so it is
        /// skipped as an unknown element.
        /// </summary>
        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? LICWARNINGS1 { get; set; }

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? LICWARNINGS2 { get; set; }

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? LICWARNINGS3 { get; set; }

        /// <summary>
        /// String properties tell three inputs apart: a missing element and an xsi:nil element both
        /// leave null, while an empty element such as &lt;PrtName/&gt; yields an empty string, so a
        /// check for null alone treats a present but empty value as set.
        /// </summary>
        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? PrtName { get; set; }

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? VPSID { get; set; }

        /// <summary>
        /// Element names are matched character for character, case included, so PrtName and
        /// PRTLNAME are two separate elements, and a reply spelling either one with different
        /// casing fills neither.
        /// </summary>
        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? PRTLNAME { get; set; }

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? ACCT { get; set; }

        /// <summary>
        /// Integer properties parse the element text as xs:int:
        /// &lt;AFFLCLNTTO&gt;30&lt;/AFFLCLNTTO&gt; gives 30, surrounding whitespace and a leading
        /// sign are accepted, and nil or a missing element gives null. Text such as 3.5, or an
        /// empty &lt;AFFLCLNTTO/&gt; without nil, makes Deserialize throw InvalidOperationException
        /// for the whole reply, not just this property.
        /// </summary>
        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int? AFFLCLNTTO { get; set; }

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? AFFLOFFICE { get; set; }

        /// <summary>
        /// With no Order set on any element, the reader accepts these children in any sequence, so
        /// a reply listing AFFLOPTS before ACCT still fills both; declaration order only shapes the
        /// order of elements when the object is written back.
        /// </summary>
        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? AFFLOPTS { get; set; }

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? AFFLPRINT { get; set; }

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? ALTPRTR { get; set; }

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? AUTOEJCT { get; set; }

        /// <summary>
        /// When an element repeats, the reader fills the property from the first copy and treats
        /// later copies as unknown nodes, so a second &lt;CLASS&gt; never overwrites the first.
        /// </summary>
        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? CLASS { get; set; }

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? COLOR { get; set; }

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? COMPRESS { get; set; }

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? COMMTYPE { get; set; }

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? CONTACT { get; set; }

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? DEPT { get; set; }

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? DEVTYPE { get; set; }

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? DEVMODEL { get; set; }

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? DEVUSER { get; set; }

        /// <summary>
        /// Kept as an ordinary string like every other field; this type neither masks nor
        /// transforms it, so serializing the object writes back the same value that was read.
        /// </summary>
        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? DEVPASS { get; set; }

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? DIVERT { get; set; }

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? DIVERTRSN { get; set; }

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? DRAINED { get; set; }

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? DRIVER { get; set; }

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? DUPLEX { get; set; }

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? EDEVICE { get; set; }

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? ENCRYPT { get; set; }

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? EKEY { get; set; }

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? ERRACTN { get; set; }

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? GRPNAME { get; set; }

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? HOLD { get; set; }

        /// <summary>
        /// A value beyond the Int32 range, such as 2147483648, overflows during parsing and fails
        /// the whole Deserialize call; nothing clamps or truncates it.
        /// </summary>
        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int? JOBOVLAP { get; set; }

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? LOCATION { get; set; }

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? MAILCSET { get; set; }

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? MAILFNAM { get; set; }

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? MAILFROM { get; set; }

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? MAILOPTS { get; set; }

        /// <summary>
        /// The number is stored as parsed, with no unit conversion or range check, so zero and
        /// negatives pass through unchanged: &lt;MAILSIZE&gt;-1&lt;/MAILSIZE&gt; deserializes to
        /// -1.
        /// </summary>
        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int? MAILSIZE { get; set; }

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? MAILTO { get; set; }

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? REPLYTO { get; set; }

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? MCONOPTS { get; set; }

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? MFPXTADDR { get; set; }

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? NOTMAIL { get; set; }

        /// <summary>
        /// Nothing in this type restricts the value to a fixed set; any Int32 the reply carries is
        /// kept.
        /// </summary>
        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int? NOTLEVEL { get; set; }

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? FORM { get; set; }

        /// <summary>
        /// String text arrives after XML unescaping, so an escaped &amp;lt; in the reply is stored
        /// as the single character it stands for, and serialization escapes it again on the way
        /// out.
        /// </summary>
        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? FFSEQ { get; set; }

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? NLSEQ { get; set; }

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? PCMDSTRT { get; set; }

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? PCMDEND { get; set; }

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? PJL { get; set; }

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? PJLOPTS { get; set; }

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? PPDFILE { get; set; }

        /// <summary>
        /// Held as strings rather than bool, so a value such as Y or YES is stored exactly as sent;
        /// unlike the LIC flags further down, nothing here can reject it.
        /// </summary>
        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? PULLPRINT { get; set; }

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? MOBILEPRINT { get; set; }

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? PRTROPTS { get; set; }

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? QUEUE { get; set; }

        /// <summary>
        /// On serialization a null here is written as an element with xsi:nil set rather than
        /// dropped, so round-tripping a reply that omitted this element yields a nil element where
        /// there was none before.
        /// </summary>
        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int? QTIME { get; set; }

        /// <summary>
        /// Zero stays distinct from null: &lt;RETAIN&gt;0&lt;/RETAIN&gt; gives a value of 0 with
        /// HasValue true, while only nil or a missing element give null, so a caller can tell an
        /// explicit zero from a value that was never sent.
        /// </summary>
        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int? RETAIN { get; set; }

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int? RETRY { get; set; }

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? SEPAR { get; set; }

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? SEPNAME { get; set; }

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? SEPRESTART { get; set; }

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? SNMP { get; set; }

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? SNMPCOMM { get; set; }

        /// <summary>
        /// Both version fields are parsed as plain integers, so a value containing a dot such as
        /// 2.1 fails the whole deserialization rather than being cut down to 2.
        /// </summary>
        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int? SNMPVPSXVERSION { get; set; }

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int? SNMPVERSION { get; set; }

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? SNMPREADUSER { get; set; }

        /// <summary>
        /// The SNMP authentication and privacy settings are all free strings; nothing here checks
        /// that a protocol, a type and a password arrive together or belong to any fixed set of
        /// values.
        /// </summary>
        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? SNMPAUTHPROT { get; set; }

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? SNMPAUTHTYPE { get; set; }

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? SNMPAUTHPSWD { get; set; }

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? SNMPPRIVPROT { get; set; }

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? SNMPPRIVTYPE { get; set; }

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? SNMPPRIVPSWD { get; set; }

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? SNMPCONTEXT { get; set; }

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? SSLOPTS { get; set; }

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? STAPLE { get; set; }

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int? TCPDISC { get; set; }

        /// <summary>
        /// Stored as plain text with no parsing or resolution of any kind, so a malformed value
        /// passes deserialization unchanged and only fails where a caller uses it.
        /// </summary>
        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? TCPHOST { get; set; }

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? TCPALTHOST { get; set; }

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? TCPFAMILY { get; set; }

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? TCPALTFAMILY { get; set; }

        /// <summary>
        /// No default is applied when this element is missing; like every int? in this class the
        /// property stays null, and any fallback value has to come from the caller.
        /// </summary>
        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int? TCPCTO { get; set; }

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int? TCPMRD { get; set; }

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? TCPOPTS { get; set; }

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? TCPPRTR { get; set; }

        /// <summary>
        /// As an int? the serializer accepts any Int32 here, including values such as 70000 or -1;
        /// only text that is not an integer, or lies outside the Int32 range, is rejected.
        /// </summary>
        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int? TCPRPORT { get; set; }

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? TRACE { get; set; }

        /// <summary>
        /// FILTER1 to FILTER9, each with its FnDTYPE and FnARGS, are nine triples of flat elements;
        /// nothing ties a triple together, so a reply can fill F1ARGS while FILTER1 stays null, and
        /// each member must be checked on its own.
        /// </summary>
        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? FILTER1 { get; set; }

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? F1DTYPE { get; set; }

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? F1ARGS { get; set; }

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? FILTER2 { get; set; }

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? F2DTYPE { get; set; }

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? F2ARGS { get; set; }

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? FILTER3 { get; set; }

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? F3DTYPE { get; set; }

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? F3ARGS { get; set; }

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? FILTER4 { get; set; }

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? F4DTYPE { get; set; }

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? F4ARGS { get; set; }

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? FILTER5 { get; set; }

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? F5DTYPE { get; set; }

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? F5ARGS { get; set; }

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? FILTER6 { get; set; }

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? F6DTYPE { get; set; }

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? F6ARGS { get; set; }

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? FILTER7 { get; set; }

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? F7DTYPE { get; set; }

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? F7ARGS { get; set; }

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? FILTER8 { get; set; }

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? F8DTYPE { get; set; }

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? F8ARGS { get; set; }

        /// <summary>
        /// The ninth triple is the last one mapped; a tenth set of filter elements in the reply has
        /// no property and is dropped without an error.
        /// </summary>
        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? FILTER9 { get; set; }

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? F9DTYPE { get; set; }

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? F9ARGS { get; set; }

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? VPSX2VPSX { get; set; }

        /// <summary>
        /// WINCOLOR through WINOPTS are strings, not enums, so an unrecognised value cannot fail
        /// deserialization here.
        /// </summary>
        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? WINCOLOR { get; set; }

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? WINDUPLEX { get; set; }

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? WINORIENT { get; set; }

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? WINPAPER { get; set; }

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? WINOPTS { get; set; }

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? VWCOPTS { get; set; }

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? ZPLCHAR { get; set; }

        /// <summary>
        /// Unlike a string field, an empty &lt;MAXKBPS/&gt; is not read as zero or null; it fails
        /// parsing like any other non-numeric text and aborts the whole reply.
        /// </summary>
        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int? MAXKBPS { get; set; }

        /// <summary>
        /// Four separate string slots, each filled only by the element of its own name; none falls
        /// back to another when empty.
        /// </summary>
        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? UDATA1 { get; set; }

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? UDATA2 { get; set; }

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? UDATA3 { get; set; }

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? UDATA4 { get; set; }

        /// <summary>
        /// A single string; any inner structure the text may carry is left unparsed by this type
        /// and has to be split by whoever reads it.
        /// </summary>
        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? USRPROPS { get; set; }

        /// <summary>
        /// These mixed-case names must appear in the reply with exactly this casing, as DevDescSNMP
        /// and DevDescKWD, or the properties stay null.
        /// </summary>
        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? DevDescSNMP { get; set; }

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? DevDescKWD { get; set; }

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? BEACONTYPE { get; set; }

        /// <summary>
        /// Held as a string rather than a Guid, so the serializer accepts any text and performs no
        /// format check; a malformed value only shows up where a caller parses it.
        /// </summary>
        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? IBEACONUUID { get; set; }

        /// <summary>
        /// Separate from IBEACONUUID; nothing in this class copies one into the other when either
        /// is null.
        /// </summary>
        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? IBEACONUUIDDEFAULT { get; set; }

        /// <summary>
        /// Both values accept any Int32; nothing here narrows them to a smaller range, and each may
        /// be null independently of the other.
        /// </summary>
        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int? IBEACONMAJOR { get; set; }

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public int? IBEACONMINOR { get; set; }

        /// <summary>
        /// Unrelated to PJL and PJLOPTS as far as this class goes: each is its own element and
        /// property, and setting one leaves the others as they were.
        /// </summary>
        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? PJLPASS { get; set; }

        /// <summary>
        /// LIC flags parse as xs:boolean: only true, false, 1 and 0, after trimming, are accepted,
        /// so &lt;LICOMGR&gt;1&lt;/LICOMGR&gt; gives true and nil or absence gives null. True, Y or
        /// an empty element makes the entire Deserialize call throw InvalidOperationException.
        /// </summary>
        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool? LICOMGR { get; set; } // Boolean for LICOMGR

        /// <summary>
        /// A null flag means the reply did not state it; code that needs a yes or no must decide
        /// how to treat null, for example GetValueOrDefault() returns false.
        /// </summary>
        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool? LICPDM { get; set; } // Boolean for LICPDM

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool? LICLCDS2PCL { get; set; } // Boolean for LICLCDS2PCL

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool? LICLCDS2PDF { get; set; } // Boolean for LICLCDS2PDF

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool? LICLCDS2PS { get; set; } // Boolean for LICLCDS2PS

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool? LICLCDS2AFP { get; set; } // Boolean for LICLCDS2AFP

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool? LICAFP2AFP { get; set; } // Boolean for LICAFP2AFP

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool? LICAFP2PDF { get; set; } // Boolean for LICAFP2PDF

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool? LICAFP2PS { get; set; } // Boolean for LICAFP2PS

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool? LICPCL2AFP { get; set; } // Boolean for LICPCL2AFP

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool? LICAFP2PCL { get; set; } // Boolean for LICAFP2PCL

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool? LICAFP2PCL6 { get; set; } // Boolean for LICAFP2PCL6

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool? LICOTF2AFP { get; set; } // Boolean for LICOTF2AFP

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool? LICOTF2PCL { get; set; } // Boolean for LICOTF2PCL

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool? LICOTF2PCL6 { get; set; } // Boolean for LICOTF2PCL6

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool? LICOTF2PS { get; set; } // Boolean for LICOTF2PS

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool? LICOTF2PDF { get; set; } // Boolean for LICOTF2PDF

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool? LICPCL2PCL { get; set; } // Boolean for LICPCL2PCL

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool? LICPCL2PDF { get; set; } // Boolean for LICPCL2PDF

        /// <summary>
        /// On serialization a flag is always written as the lowercase word true or false, so a
        /// reply that sent 1 comes back out as true rather than 1.
        /// </summary>
        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool? LICIFF2AFP
        { get; set; } // Boolean for LICIFF2AFP

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool? LICAFP2TIFF
        { get; set; } // Boolean for LICAFP2TIFF

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool? LICPCL2TIFF
        { get; set; } // Boolean for LICPCL2TIFF

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool? LICPDF2PDF
        { get; set; } // Boolean for LICPDF2PDF

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool? LICPDF2AFP
        { get; set; } // Boolean for LICPDF2AFP

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool? LICPDF2PCL
        { get; set; } // Boolean for LICPDF2PCL

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool? LICPDF2PCL6
        { get; set; } // Boolean for LICPDF2PCL6

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool? LICPDF2PS
        { get; set; } // Boolean for LICPDF2PS

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool? LICPDF2TXT
        { get; set; } // Boolean for LICPDF2TXT

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool? LICPDF2TIFF
        { get; set; } // Boolean for LICPDF2TIFF

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool? LICPRES2PCL
        { get; set; } // Boolean for LICPRES2PCL

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool? LICPRES2PDF
        { get; set; } // Boolean for LICPRES2PDF

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool? LICPS2AFP
        { get; set; } // Boolean for LICPS2AFP

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool? LICPS2TIFF
        { get; set; } // Boolean for LICPS2TIFF

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool? LICPS2PCL
        { get; set; } // Boolean for LICPS2PCL

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool? LICPS2PDF
        { get; set; } // Boolean for LICPS2PDF

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool? LICPS2PS
        { get; set; } // Boolean for LICPS2PS

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool? LICIDB
        { get; set; } // Boolean for LICIDB

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool? LICIMPRESS
        { get; set; } // Boolean for LICIMPRESS

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool? LICIMPRESSC
        { get; set; } // Boolean for LICIMPRESSC

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool? LICIFF2PCL
        { get; set; } // Boolean for LICIFF2PCL

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool? LICIFF2PS
        { get; set; } // Boolean for LICIFF2PS

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool? LICIFF2PDF
        { get; set; } // Boolean for LICIFF2PDF

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool? LICCI
        { get; set; } // Boolean for LICCI

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool? LICEI
        { get; set; } // Boolean for LICEI

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool? LICMI
        { get; set; } // Boolean for LICMI

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool? LICSI
        { get; set; } // Boolean for LICSI

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool? LICDPE
        { get; set; } // Boolean for LICDPE

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool? LICMFI
        { get; set; } // Boolean for LICMFI

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool? LICWINDOWS
        { get; set; } // Boolean for LICWINDOWS

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool? LICMMD2AFP
        { get; set; } // Boolean for LICMMD2AFP

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool? LICMMD2PCL
        { get; set; } // Boolean for LICMMD2PCL

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool? LICMMD2PCL6
        { get; set; } // Boolean for LICMMD2PCL6

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool? LICMMD2PDF
        { get; set; } // Boolean for LICMMD2PDF

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool? LICMMD2PS
        { get; set; } // Boolean for LICMMD2PS

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool? LICINVMILL
        { get; set; } // Boolean for LICINVMILL

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool? LICSECDEL
        { get; set; } // Boolean for LICSECDEL

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool? LICXES2PCL
        { get; set; } // Boolean for LICXES2PCL

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool? LICXPS2PCL
        { get; set; } // Boolean for LICXPS2PCL

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool? LICPCL62PCL6
        { get; set; } // Boolean for LICPCL62PCL6

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool? LICPCL62PDF
        { get; set; } // Boolean for LICPCL62PDF

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool? LICDJDE2PCL
        { get; set; } // Boolean for LICDJDE2PCL

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool? LICDJDE2PS
        { get; set; } // Boolean for LICDJDE2PS

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool? LICDJDE2PDF
        { get; set; } // Boolean for LICDJDE2PDF

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool? LICDJDE2AFP
        { get; set; } // Boolean for LICDJDE2AFP

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool? LICXES2PS
        { get; set; } // Boolean for LICXES2PS

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool? LICXES2PDF
        { get; set; } // Boolean for LICXES2PDF

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool? LICAFP2ZPL
        { get; set; } // Boolean for LICAFP2ZPL

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool? LICMMD2ZPL
        { get; set; } // Boolean for LICMMD2ZPL

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool? LICPCL2ZPL
        { get; set; } // Boolean for LICPCL2ZPL

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool? LICPDF2ZPL
        { get; set; } // Boolean for LICPDF2ZPL

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool? LICIFF2ZPL
        { get; set; } // Boolean for LICIFF2ZPL

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool? LICOTF2ZPL
        { get; set; } // Boolean for LICOTF2ZPL

        /// <summary>
        /// The LICMFP flags are independent nullable booleans, not an enum: any number of them may
        /// be true at once, and each is read only from its own element.
        /// </summary>
        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool? LICMFPHP
        { get; set; } // Boolean for LICMFPHP

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool? LICMFPLEXMARK
        { get; set; } // Boolean for LICMFPLEXMARK

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool? LICMFPRICOH
        { get; set; } // Boolean for LICMFPRICOH

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool? LICMFPXEROX
        { get; set; } // Boolean for LICMFPXEROX

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool? LICMFPFUJI
        { get; set; } // Boolean for LICMFPFUJI

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool? LICMFPKYOCERA
        { get; set; } // Boolean for LICMFPKYOCERA

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool? LICMFPXT
        { get; set; } // Boolean for LICMFPXT

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool? LICMFPCANON
        { get; set; } // Boolean for LICMFPCANON

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool? LICMFPKONICA
        { get; set; } // Boolean for LICMFPKONICA

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool? LICMFPSAMSUNG
        { get; set; } // Boolean for LICMFPSAMSUNG

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool? LICMFPSHARP
        { get; set; } // Boolean for LICMFPSHARP

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool? LICAUDIT
        { get; set; } // Boolean for LICAUDIT

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool? LICMOBCONN
        { get; set; } // Boolean for LICMOBCONN

        /// <summary>
        /// Each scanning flag comes as a plain and a PRO variant, two properties with no link
        /// between them, so both may be true, both false, or either null.
        /// </summary>
        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool? LICMFPSCANHP
        { get; set; } // Boolean for LICMFPSCANHP

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool? LICMFPSCANPROHP
        { get; set; } // Boolean for LICMFPSCANPROHP

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool? LICMFPSCANKONICA
        { get; set; } // Boolean for LICMFPSCANKONICA

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool? LICMFPSCANPROKONICA
        { get; set; } // Boolean for LICMFPSCANPROKONICA

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool? LICMFPSCANKYOCERA
        { get; set; } // Boolean for LICMFPSCANKYOCERA

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool? LICMFPSCANPROKYOCERA
        { get; set; } // Boolean for LICMFPSCANPROKYOCERA

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool? LICMFPSCANLEXMARK
        { get; set; } // Boolean for LICMFPSCANLEXMARK

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool? LICMFPSCANPROLEXMARK
        { get; set; } // Boolean for LICMFPSCANPROLEXMARK

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool? LICMFPSCANRICOH
        { get; set; } // Boolean for LICMFPSCANRICOH

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool? LICMFPSCANPRORICOH
        { get; set; } // Boolean for LICMFPSCANPRORICOH

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool? LICMFPSCANSAMSUNG
        { get; set; } // Boolean for LICMFPSCANSAMSUNG

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool? LICMFPSCANPROSAMSUNG
        { get; set; } // Boolean for LICMFPSCANPROSAMSUNG

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool? LICMFPSCANSHARP
        { get; set; } // Boolean for LICMFPSCANSHARP

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool? LICMFPSCANPROSHARP
        { get; set; } // Boolean for LICMFPSCANPROSHARP

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool? LICMFPSCANXEROX
        { get; set; } // Boolean for LICMFPSCANXEROX

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool? LICMFPSCANPROXEROX
        { get; set; } // Boolean for LICMFPSCANPROXEROX

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool? LICPDF2PRT
        { get; set; } // Boolean for LICPDF2PRT

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool? LICPCL2PS
        { get; set; } // Boolean for LICPCL2PS

        /// <summary>
        /// This flag stands alone; the class computes nothing from it, so its value does not change
        /// any of the narrower flags around it.
        /// </summary>
        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool? LICENTERPRISE
        { get; set; } // Boolean for LICENTERPRISE

        /// <summary>
        /// LIC1 to LIC4 break the run of nullable flags: they are strings, so any text is stored as
        /// sent and no boolean parsing applies; a value of true here stays the string true, not a
        /// bool.
        /// </summary>
        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? LIC1
        { get; set; } // String for LIC1

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? LIC2
        { get; set; } // String for LIC2

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? LIC3
        { get; set; } // String for LIC3

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public string? LIC4
        { get; set; } // String for LIC4

        /// <summary>
        /// The LICHPAD flags form a second group whose names echo earlier flags, such as LICHPADPDM
        /// beside LICPDM, but each is its own element and property, and nothing here derives one
        /// from the other.
        /// </summary>
        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool? LICHPADPRINT
        { get; set; } // Boolean for LICHPADPRINT

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool? LICHPADSCAN
        { get; set; } // Boolean for LICHPADSCAN

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool? LICHPADENTERPRISE
        { get; set; } // Boolean for LICHPADENTERPRISE

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool? LICHPADWINDOWS
        { get; set; } // Boolean for LICHPADWINDOWS

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool? LICHPADPDM
        { get; set; } // Boolean for LICHPADPDM

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool? LICHPADEI
        { get; set; } // Boolean for LICHPADEI

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool? LICHPADOMGR
        { get; set; } // Boolean for LICHPADOMGR

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool? LICHPADMI
        { get; set; } // Boolean for LICHPADMI

        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool? LICHPADIDB
        { get; set; } // Boolean for LICHPADIDB

        /// <summary>
        /// Last mapped member; any element in the reply without a matching property is ignored, so
        /// carrying a new element means adding a property with the same attribute pair and the
        /// exact element name.
        /// </summary>
        [XmlElement(IsNullable = true, Form = System.Xml.Schema.XmlSchemaForm.Unqualified)]
        public bool? LICHPADMOBCONN
        { get; set; } // Boolean for LICHPADMOBCONN

        #endregion
    }
}
