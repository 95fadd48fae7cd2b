/*
 * Describes a set of license switches as bool? properties, plus four string? slots LIC1 to LIC4.
 * Only get/set properties are declared, so any parsing, defaulting or checks belong to the
 * implementing types. Each switch has three states: true, false and null, and null is not the same
 * as false.
 */
namespace TALMEVIO.VPSX.SOAP.Operations;

public interface IBooleanPrinterLicensing
{
    /// <summary>
    /// Implementers must match every name and type exactly, so renaming or retyping a member here
    /// breaks every implementing type.
    /// </summary>
    bool? LICOMGR { get; set; }
    bool? LICPDM { get; set; }
    bool? LICLCDS2PCL { get; set; }
    /// <summary>
    /// Many names join two tokens with 2, such as LICLCDS2PDF. Each is a separate member, so adding
    /// a new pair means a new property here and in every implementer.
    /// </summary>
    bool? LICLCDS2PDF { get; set; }
    bool? LICLCDS2PS { get; set; }
    bool? LICLCDS2AFP { get; set; }
    bool? LICAFP2AFP { get; set; }
    bool? LICAFP2PDF { get; set; }
    bool? LICAFP2PS { get; set; }
    bool? LICPCL2AFP { get; set; }
    bool? LICAFP2PCL { get; set; }
    bool? LICAFP2PCL6 { get; set; }
    bool? LICOTF2AFP { get; set; }
    bool? LICOTF2PCL { get; set; }
    bool? LICOTF2PCL6 { get; set; }
    bool? LICOTF2PS { get; set; }
    bool? LICOTF2PDF { get; set; }
    bool? LICPCL2PCL { get; set; }
    bool? LICPCL2PDF { get; set; }
    bool? LICIFF2AFP { get; set; }
    bool? LICAFP2TIFF { get; set; }
    bool? LICPCL2TIFF { get; set; }
    bool? LICPDF2PDF { get; set; }
    bool? LICPDF2AFP { get; set; }
    bool? LICPDF2PCL { get; set; }
    bool? LICPDF2PCL6 { get; set; }
    bool? LICPDF2PS { get; set; }
    bool? LICPDF2TXT { get; set; }
    bool? LICPDF2TIFF { get; set; }
    bool? LICPRES2PCL { get; set; }
    bool? LICPRES2PDF { get; set; }
    bool? LICPS2AFP { get; set; }
    bool? LICPS2TIFF { get; set; }
    bool? LICPS2PCL { get; set; }
    bool? LICPS2PDF { get; set; }
    bool? LICPS2PS { get; set; }
    bool? LICIDB { get; set; }
    bool? LICIMPRESS { get; set; }
    bool? LICIMPRESSC { get; set; }
    bool? LICIFF2PCL { get; set; }
    bool? LICIFF2PS { get; set; }
    bool? LICIFF2PDF { get; set; }
    bool? LICCI { get; set; }
    bool? LICEI { get; set; }
    bool? LICMI { get; set; }
    bool? LICSI { get; set; }
    bool? LICDPE { get; set; }
    bool? LICMFI { get; set; }
    bool? LICWINDOWS { get; set; }
    bool? LICMMD2AFP { get; set; }
    bool? LICMMD2PCL { get; set; }
    bool? LICMMD2PCL6 { get; set; }
    bool? LICMMD2PDF { get; set; }
    bool? LICMMD2PS { get; set; }
    bool? LICINVMILL { get; set; }
    bool? LICSECDEL { get; set; }
    bool? LICXES2PCL { get; set; }
    bool? LICXPS2PCL { get; set; }
    bool? LICPCL62PCL6 { get; set; }
    bool? LICPCL62PDF { get; set; }
    bool? LICDJDE2PCL { get; set; }
    bool? LICDJDE2PS { get; set; }
    bool? LICDJDE2PDF { get; set; }
    bool? LICDJDE2AFP { get; set; }
    bool? LICXES2PS { get; set; }
    bool? LICXES2PDF { get; set; }
    bool? LICAFP2ZPL { get; set; }
    bool? LICMMD2ZPL { get; set; }
    bool? LICPCL2ZPL { get; set; }
    bool? LICPDF2ZPL { get; set; }
    bool? LICIFF2ZPL { get; set; }
    bool? LICOTF2ZPL { get; set; }
    bool? LICMFPHP { get; set; }
    bool? LICMFPLEXMARK { get; set; }
    bool? LICMFPRICOH { get; set; }
    bool? LICMFPXEROX { get; set; }
    bool? LICMFPFUJI { get; set; }
    bool? LICMFPKYOCERA { get; set; }
    bool? LICMFPXT { get; set; }
    bool? LICMFPCANON { get; set; }
    bool? LICMFPKONICA { get; set; }
    bool? LICMFPSAMSUNG { get; set; }
    bool? LICMFPSHARP { get; set; }
    bool? LICAUDIT { get; set; }
    bool? LICMOBCONN { get; set; }
    /// <summary>
    /// LICMFPSCAN and LICMFPSCANPRO members come in pairs that share a suffix, and each member of a
    /// pair is set on its own. A value on one says nothing about the other.
    /// </summary>
    bool? LICMFPSCANHP { get; set; }
    bool? LICMFPSCANPROHP { get; set; }
    bool? LICMFPSCANKONICA { get; set; }
    bool? LICMFPSCANPROKONICA { get; set; }
    bool? LICMFPSCANKYOCERA { get; set; }
    bool? LICMFPSCANPROKYOCERA { get; set; }
    bool? LICMFPSCANLEXMARK { get; set; }
    bool? LICMFPSCANPROLEXMARK { get; set; }
    bool? LICMFPSCANRICOH { get; set; }
    bool? LICMFPSCANPRORICOH { get; set; }
    bool? LICMFPSCANSAMSUNG { get; set; }
    bool? LICMFPSCANPROSAMSUNG { get; set; }
    bool? LICMFPSCANSHARP { get; set; }
    bool? LICMFPSCANPROSHARP { get; set; }
    bool? LICMFPSCANXEROX { get; set; }
    bool? LICMFPSCANPROXEROX { get; set; }
    bool? LICPDF2PRT { get; set; }
    bool? LICPCL2PS { get; set; }
    bool? LICENTERPRISE { get; set; }
    /// <summary>
    /// LIC1 to LIC4 are strings, not switches, so code that walks these members as bools must treat
    /// them separately. They may hold null, empty or any other text.
    /// </summary>
    string? LIC1 { get; set; }
    string? LIC2 { get; set; }
    string? LIC3 { get; set; }
    string? LIC4 { get; set; }
    /// <summary>
    /// The LICHPAD members return to bool? and are separate from members with a similar ending
    /// earlier on, such as LICPDM next to LICHPADPDM.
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
    bool? LICHPADMOBCONN { get; set; }
}
