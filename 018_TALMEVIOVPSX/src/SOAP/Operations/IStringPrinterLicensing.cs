/*
 * Declares a contract made only of read/write properties: a long block of string-valued entries
 * followed by a shorter block of nullable boolean entries, with no methods, events or logic of its
 * own. Any class that implements it must supply both a getter and a setter for every member, so
 * adding, removing or retyping a property here forces a matching change in each implementing type.
 * Nothing in the contract constrains the values it carries; any checking is left to implementers
 * and callers.
 */
using System.Diagnostics.CodeAnalysis;
using System.Xml.Schema;
using System.Xml.Serialization;

namespace TALMEVIO.VPSX.SOAP.Operations
{
    /// <summary>
    /// The members split into 108 properties typed string and 10 typed bool?, 118 in total. Code
    /// that works through this interface sees only these types, so it must interpret the string
    /// contents itself.
    /// </summary>
    public interface IStringPrinterLicensing
    {
        /// <summary>
        /// Every string property can hold null as well as any text, because no format, length or
        /// allowed-value rule is imposed at this level. Callers should not assume a non-empty value
        /// without checking.
        /// </summary>
        string LICOMGR { get; set; }
        string LICPDM { get; set; }
        string LICLCDS2PCL { get; set; }
        string LICLCDS2PDF { get; set; }
        string LICLCDS2PS { get; set; }
        string LICLCDS2AFP { get; set; }
        string LICAFP2AFP { get; set; }
        string LICAFP2PDF { get; set; }
        string LICAFP2PS { get; set; }
        string LICPCL2AFP { get; set; }
        string LICAFP2PCL { get; set; }
        string LICAFP2PCL6 { get; set; }
        string LICOTF2AFP { get; set; }
        string LICOTF2PCL { get; set; }
        string LICOTF2PCL6 { get; set; }
        string LICOTF2PS { get; set; }
        string LICOTF2PDF { get; set; }
        string LICPCL2PCL { get; set; }
        string LICPCL2PDF { get; set; }
        string LICIFF2AFP { get; set; }
        string LICAFP2TIFF { get; set; }
        string LICPCL2TIFF { get; set; }
        string LICPDF2PDF { get; set; }
        string LICPDF2AFP { get; set; }
        string LICPDF2PCL { get; set; }
        string LICPDF2PCL6 { get; set; }
        string LICPDF2PS { get; set; }
        string LICPDF2TXT { get; set; }
        string LICPDF2TIFF { get; set; }
        string LICPRES2PCL { get; set; }
        string LICPRES2PDF { get; set; }
        string LICPS2AFP { get; set; }
        string LICPS2TIFF { get; set; }
        string LICPS2PCL { get; set; }
        string LICPS2PDF { get; set; }
        string LICPS2PS { get; set; }
        string LICIDB { get; set; }
        string LICIMPRESS { get; set; }
        string LICIMPRESSC { get; set; }
        string LICIFF2PCL { get; set; }
        string LICIFF2PS { get; set; }
        string LICIFF2PDF { get; set; }
        string LICCI { get; set; }
        string LICEI { get; set; }
        string LICMI { get; set; }
        string LICSI { get; set; }
        string LICDPE { get; set; }
        string LICMFI { get; set; }
        string LICWINDOWS { get; set; }
        /// <summary>
        /// The string properties form one flat list with no grouping or nesting. Each is read and
        /// written independently, so setting one has no effect on any other as far as this contract
        /// is concerned.
        /// </summary>
        string LICMMD2AFP { get; set; }
        string LICMMD2PCL { get; set; }
        string LICMMD2PCL6 { get; set; }
        string LICMMD2PDF { get; set; }
        string LICMMD2PS { get; set; }
        string LICINVMILL { get; set; }
        string LICSECDEL { get; set; }
        string LICXES2PCL { get; set; }
        string LICXPS2PCL { get; set; }
        string LICPCL62PCL6 { get; set; }
        string LICPCL62PDF { get; set; }
        string LICDJDE2PCL { get; set; }
        string LICDJDE2PS { get; set; }
        string LICDJDE2PDF { get; set; }
        string LICDJDE2AFP { get; set; }
        string LICXES2PS { get; set; }
        string LICXES2PDF { get; set; }
        string LICAFP2ZPL { get; set; }
        string LICMMD2ZPL { get; set; }
        string LICPCL2ZPL { get; set; }
        string LICPDF2ZPL { get; set; }
        string LICIFF2ZPL { get; set; }
        string LICOTF2ZPL { get; set; }
        string LICMFPHP { get; set; }
        string LICMFPLEXMARK { get; set; }
        string LICMFPRICOH { get; set; }
        string LICMFPXEROX { get; set; }
        string LICMFPFUJI { get; set; }
        string LICMFPKYOCERA { get; set; }
        string LICMFPXT { get; set; }
        string LICMFPCANON { get; set; }
        string LICMFPKONICA { get; set; }
        string LICMFPSAMSUNG { get; set; }
        string LICMFPSHARP { get; set; }
        string LICAUDIT { get; set; }
        string LICMOBCONN { get; set; }
        string LICMFPSCANHP { get; set; }
        string LICMFPSCANPROHP { get; set; }
        string LICMFPSCANKONICA { get; set; }
        string LICMFPSCANPROKONICA { get; set; }
        string LICMFPSCANKYOCERA { get; set; }
        string LICMFPSCANPROKYOCERA { get; set; }
        string LICMFPSCANLEXMARK { get; set; }
        string LICMFPSCANPROLEXMARK { get; set; }
        string LICMFPSCANRICOH { get; set; }
        string LICMFPSCANPRORICOH { get; set; }
        string LICMFPSCANSAMSUNG { get; set; }
        string LICMFPSCANPROSAMSUNG { get; set; }
        string LICMFPSCANSHARP { get; set; }
        string LICMFPSCANPROSHARP { get; set; }
        string LICMFPSCANXEROX { get; set; }
        string LICMFPSCANPROXEROX { get; set; }
        string LICPDF2PRT { get; set; }
        string LICPCL2PS { get; set; }
        string LICENTERPRISE { get; set; }
        /// <summary>
        /// LIC1 through LIC4 are declared as plain strings like the rest of this block, with the
        /// same get and set requirement and the same lack of value rules.
        /// </summary>
        string LIC1 { get; set; }
        string LIC2 { get; set; }
        string LIC3 { get; set; }
        string LIC4 { get; set; }
        /// <summary>
        /// From here on the properties are bool? rather than string, so each has three states:
        /// true, false and null. Code reading them must treat null separately, for example with
        /// GetValueOrDefault() or an explicit comparison to true, because an unset value is
        /// distinct from false.
        /// </summary>
        bool? LICHPADPRINT { get; set; }
        bool? LICHPADSCAN { get; set; }
        bool? LICHPADENTERPRISE { get; set; }
        bool? LICHPADWINDOWS { get; set; }
        bool? LICHPADPDM { get; set; }
        bool? LICHPADEI { get; set; }
        bool? LICHPADOMGR { get; set; }
        bool? LICHPADMI { get; set; }
        bool? LICHPADIDB { get; set; }
        /// <summary>
        /// This is the final member of the nullable boolean block. Its get and set requirement is
        /// the same as for every other property in the interface.
        /// </summary>
        bool? LICHPADMOBCONN { get; set; }
    }
}
