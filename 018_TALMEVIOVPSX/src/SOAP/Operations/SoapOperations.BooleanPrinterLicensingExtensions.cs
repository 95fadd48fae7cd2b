/*
 * Copies every licensing flag between an IBooleanPrinterLicensing object and a
 * PrinterConfiguration, in either direction. ApplyToConfiguration writes from the licensing object
 * into the configuration, and UpdateFromConfiguration writes back the other way. Each method is a
 * flat run of independent property assignments, with no branching, validation or conversion.
 * Neither method keeps state or depends on the other, so they can be called in any order. The two
 * methods pair the same properties in the same order, so a license flag added to one must be added
 * to the other, or a round trip will drop it.
 */
using TALMEVIO.VPSX.SOAP.Operations;

namespace TALMEVIO.VPSX.SOAP.Operations;

/// <summary>
/// Provides extension methods for copying licensing values between boolean-based printer licensing
/// and PrinterConfiguration license fields.
/// </summary>
/// <remarks>
/// <para>
/// IBooleanPrinterLicensing uses boolean properties for simple true/false licensing.
/// These extensions provide bidirectional copying between it and PrinterConfiguration.
/// </para>
/// </remarks>
public static class BooleanPrinterLicensingExtensions
{
    /// <summary>
    /// Applies this boolean licensing to a PrinterConfiguration.
    /// </summary>
    /// <param name="lic">The boolean licensing object.</param>
    /// <param name="config">The printer configuration to update.</param>
    /// <remarks>
    /// Sets all license fields of the configuration from the licensing values.
    /// </remarks>
    public static void ApplyToConfiguration(this IBooleanPrinterLicensing lic, PrinterConfiguration config)
    {
        // Both the argument and the target are mutated in place, and nothing is returned. If lic
        // or config is null, the first assignment throws NullReferenceException before any field
        // changes. If a property getter or setter throws partway through, the assignments above it
        // stay applied and the rest are skipped, because nothing is rolled back.
        config.LicenseOutputManager = lic.LICOMGR;
        config.LicensePDM = lic.LICPDM;
        // Conversion flags follow one pattern: LIC<source>2<target> on the licensing side pairs
        // with LicenseTransform<source>2<target> on the configuration side. For example, whatever
        // LICLCDS2PCL holds ends up in LicenseTransformLCDS2PCL. Non-conversion flags such as
        // LICPDM drop the Transform part and become License<name>.
        config.LicenseTransformLCDS2PCL = lic.LICLCDS2PCL;
        config.LicenseTransformLCDS2PDF = lic.LICLCDS2PDF;
        config.LicenseTransformLCDS2PS = lic.LICLCDS2PS;
        config.LicenseTransformLCDS2AFP = lic.LICLCDS2AFP;
        config.LicenseTransformAFP2AFP = lic.LICAFP2AFP;
        config.LicenseTransformAFP2PDF = lic.LICAFP2PDF;
        config.LicenseTransformAFP2PS = lic.LICAFP2PS;
        config.LicenseTransformPCL2AFP = lic.LICPCL2AFP;
        config.LicenseTransformAFP2PCL = lic.LICAFP2PCL;
        config.LicenseTransformAFP2PCL6 = lic.LICAFP2PCL6;
        config.LicenseTransformOTF2AFP = lic.LICOTF2AFP;
        config.LicenseTransformOTF2PCL = lic.LICOTF2PCL;
        config.LicenseTransformOTF2PCL6 = lic.LICOTF2PCL6;
        config.LicenseTransformOTF2PS = lic.LICOTF2PS;
        config.LicenseTransformOTF2PDF = lic.LICOTF2PDF;
        // PCL2PCL and PDF2PDF (below) map a format onto itself. They are still separate licenses
        // and are copied like any other.
        config.LicenseTransformPCL2PCL = lic.LICPCL2PCL;
        config.LicenseTransformPCL2PDF = lic.LICPCL2PDF;
        config.LicenseTransformIFF2AFP = lic.LICIFF2AFP;
        config.LicenseTransformAFP2TIFF = lic.LICAFP2TIFF;
        config.LicenseTransformPCL2TIFF = lic.LICPCL2TIFF;
        config.LicenseTransformPDF2PDF = lic.LICPDF2PDF;
        config.LicenseTransformPDF2AFP = lic.LICPDF2AFP;
        config.LicenseTransformPDF2PCL = lic.LICPDF2PCL;
        config.LicenseTransformPDF2PCL6 = lic.LICPDF2PCL6;
        config.LicenseTransformPDF2PS = lic.LICPDF2PS;
        config.LicenseTransformPDF2TXT = lic.LICPDF2TXT;
        config.LicenseTransformPDF2TIFF = lic.LICPDF2TIFF;
        config.LicenseTransformPRES2PCL = lic.LICPRES2PCL;
        config.LicenseTransformPRES2PDF = lic.LICPRES2PDF;
        config.LicenseTransformPS2AFP = lic.LICPS2AFP;
        config.LicenseTransformPS2TIFF = lic.LICPS2TIFF;
        config.LicenseTransformPS2PCL = lic.LICPS2PCL;
        config.LicenseTransformPS2PDF = lic.LICPS2PDF;
        config.LicenseTransformPS2PS = lic.LICPS2PS;
        // The conversion flags are interleaved with product-level flags from here on. Each line is
        // independent of its neighbours, so the order of the list carries no meaning.
        config.LicenseIDB = lic.LICIDB;
        config.LicenseImpress = lic.LICIMPRESS;
        // The short suffix C on LICIMPRESSC pairs with the longer name LicenseImpressClient. The
        // name does not always follow the plain prefix swap, so check each pairing rather than
        // assuming the pattern.
        config.LicenseImpressClient = lic.LICIMPRESSC;
        config.LicenseTransformIFF2PCL = lic.LICIFF2PCL;
        config.LicenseTransformIFF2PS = lic.LICIFF2PS;
        config.LicenseTransformIFF2PDF = lic.LICIFF2PDF;
        // These short flags (LICCI through LICMFI) keep their letters unchanged after the License
        // prefix. For example, LICDPE pairs with LicenseDPE.
        config.LicenseCI = lic.LICCI;
        config.LicenseEI = lic.LICEI;
        config.LicenseMI = lic.LICMI;
        config.LicenseSI = lic.LICSI;
        config.LicenseDPE = lic.LICDPE;
        config.LicenseMFI = lic.LICMFI;
        config.LicenseWindows = lic.LICWINDOWS;
        config.LicenseTransformMMD2AFP = lic.LICMMD2AFP;
        config.LicenseTransformMMD2PCL = lic.LICMMD2PCL;
        config.LicenseTransformMMD2PCL6 = lic.LICMMD2PCL6;
        config.LicenseTransformMMD2PDF = lic.LICMMD2PDF;
        config.LicenseTransformMMD2PS = lic.LICMMD2PS;
        // These two pairings also leave the prefix pattern: LICINVMILL goes to LicenseInnovateMill
        // and LICSECDEL to LicenseSecureDelivery.
        config.LicenseInnovateMill = lic.LICINVMILL;
        config.LicenseSecureDelivery = lic.LICSECDEL;
        config.LicenseTransformXES2PCL = lic.LICXES2PCL;
        config.LicenseTransformXPS2PCL = lic.LICXPS2PCL;
        // The token PCL6 is both source and target here. The names are matched character for
        // character, so PCL62PCL6 and PCL62PDF pair with identically suffixed configuration
        // properties.
        config.LicenseTransformPCL62PCL6 = lic.LICPCL62PCL6;
        config.LicenseTransformPCL62PDF = lic.LICPCL62PDF;
        config.LicenseTransformDJDE2PCL = lic.LICDJDE2PCL;
        config.LicenseTransformDJDE2PS = lic.LICDJDE2PS;
        config.LicenseTransformDJDE2PDF = lic.LICDJDE2PDF;
        config.LicenseTransformDJDE2AFP = lic.LICDJDE2AFP;
        config.LicenseTransformXES2PS = lic.LICXES2PS;
        config.LicenseTransformXES2PDF = lic.LICXES2PDF;
        config.LicenseTransformAFP2ZPL = lic.LICAFP2ZPL;
        config.LicenseTransformMMD2ZPL = lic.LICMMD2ZPL;
        config.LicenseTransformPCL2ZPL = lic.LICPCL2ZPL;
        config.LicenseTransformPDF2ZPL = lic.LICPDF2ZPL;
        config.LicenseTransformIFF2ZPL = lic.LICIFF2ZPL;
        config.LicenseTransformOTF2ZPL = lic.LICOTF2ZPL;
        // In the secure-print group, each LICMFP<vendor> flag goes to
        // LicenseMFPsecurePrint<vendor>. The vendor part keeps its exact casing on the
        // configuration side, as with LICMFPSHARP going to LicenseMFPsecurePrintSHARP.
        config.LicenseMFPsecurePrintHP = lic.LICMFPHP;
        config.LicenseMFPsecurePrintLexmark = lic.LICMFPLEXMARK;
        config.LicenseMFPsecurePrintRicoh = lic.LICMFPRICOH;
        config.LicenseMFPsecurePrintXerox = lic.LICMFPXEROX;
        config.LicenseMFPsecurePrintFuji = lic.LICMFPFUJI;
        config.LicenseMFPsecurePrintKyocera = lic.LICMFPKYOCERA;
        config.LicenseMFPsecurePrintXT = lic.LICMFPXT;
        config.LicenseMFPsecurePrintCanon = lic.LICMFPCANON;
        config.LicenseMFPsecurePrintKonica = lic.LICMFPKONICA;
        config.LicenseMFPsecurePrintSamsung = lic.LICMFPSAMSUNG;
        config.LicenseMFPsecurePrintSHARP = lic.LICMFPSHARP;
        // LICAUDIT does not share a stem with its partner LicenseInnovateAudit. Renaming either
        // side needs the matching line in UpdateFromConfiguration changed too.
        config.LicenseInnovateAudit = lic.LICAUDIT;
        config.LicenseMobileConnector = lic.LICMOBCONN;
        // The scan flags come in pairs per vendor: LICMFPSCAN<vendor> goes to
        // LicenseMFPsecureScan<vendor>, and LICMFPSCANPRO<vendor> goes to
        // LicenseMFPsecureScanPro<vendor>. The plain and Pro flags are copied separately, and
        // neither implies the other.
        config.LicenseMFPsecureScanHP = lic.LICMFPSCANHP;
        config.LicenseMFPsecureScanProHP = lic.LICMFPSCANPROHP;
        config.LicenseMFPsecureScanKonica = lic.LICMFPSCANKONICA;
        config.LicenseMFPsecureScanProKonica = lic.LICMFPSCANPROKONICA;
        config.LicenseMFPsecureScanKyocera = lic.LICMFPSCANKYOCERA;
        config.LicenseMFPsecureScanProKyocera = lic.LICMFPSCANPROKYOCERA;
        config.LicenseMFPsecureScanLexmark = lic.LICMFPSCANLEXMARK;
        config.LicenseMFPsecureScanProLexmark = lic.LICMFPSCANPROLEXMARK;
        config.LicenseMFPsecureScanRicoh = lic.LICMFPSCANRICOH;
        config.LicenseMFPsecureScanProRicoh = lic.LICMFPSCANPRORICOH;
        config.LicenseMFPsecureScanSamsung = lic.LICMFPSCANSAMSUNG;
        config.LicenseMFPsecureScanProSamsung = lic.LICMFPSCANPROSAMSUNG;
        config.LicenseMFPsecureScanSHARP = lic.LICMFPSCANSHARP;
        config.LicenseMFPsecureScanProSHARP = lic.LICMFPSCANPROSHARP;
        config.LicenseMFPsecureScanXerox = lic.LICMFPSCANXEROX;
        config.LicenseMFPsecureScanProXerox = lic.LICMFPSCANPROXEROX;
        // These two conversion flags sit apart from the other conversions. Their position has no
        // effect, because every assignment is independent.
        config.LicenseTransformPDF2PRT = lic.LICPDF2PRT;
        config.LicenseTransformPCL2PS = lic.LICPCL2PS;
        config.LicenseEnterprise = lic.LICENTERPRISE;
        // The final group maps LICHPAD<suffix> to a configuration property with a longer stem. Its
        // suffixes partly repeat earlier flags (OMGR, PDM, EI, MI, IDB, MOBCONN, WINDOWS,
        // ENTERPRISE), but they are distinct properties, and neither group is derived from the
        // other.
        config.LicenseHpAdvancePrint = lic.LICHPADPRINT;
        config.LicenseHpAdvanceScan = lic.LICHPADSCAN;
        config.LicenseHpAdvanceEnterprise = lic.LICHPADENTERPRISE;
        config.LicenseHpAdvanceWindows = lic.LICHPADWINDOWS;
        config.LicenseHpAdvancePDM = lic.LICHPADPDM;
        config.LicenseHpAdvanceEI = lic.LICHPADEI;
        config.LicenseHpAdvanceOutputManager = lic.LICHPADOMGR;
        config.LicenseHpAdvanceMI = lic.LICHPADMI;
        config.LicenseHpAdvanceIDB = lic.LICHPADIDB;
        // This is the last assignment. Only the license properties listed here are written, and
        // any other member of config keeps its previous value.
        config.LicenseHpAdvanceMobileConnector = lic.LICHPADMOBCONN;
    }

    /// <summary>
    /// Updates this boolean licensing from a PrinterConfiguration.
    /// </summary>
    /// <param name="lic">The boolean licensing object to update.</param>
    /// <param name="config">The printer configuration to read from.</param>
    /// <remarks>
    /// Sets all licensing fields from the configuration's license values.
    /// </remarks>
    public static void UpdateFromConfiguration(this IBooleanPrinterLicensing lic, PrinterConfiguration config)
    {
        // This is the exact mirror of ApplyToConfiguration: each line here reverses the line in
        // the same position there, reading from config and writing into lic through the interface
        // setters. Because lic is typed as the interface, a struct implementer called through this
        // extension is boxed. The writes then land in the box and are not seen by the caller's
        // variable.
        lic.LICOMGR = config.LicenseOutputManager;
        lic.LICPDM = config.LicensePDM;
        lic.LICLCDS2PCL = config.LicenseTransformLCDS2PCL;
        lic.LICLCDS2PDF = config.LicenseTransformLCDS2PDF;
        lic.LICLCDS2PS = config.LicenseTransformLCDS2PS;
        lic.LICLCDS2AFP = config.LicenseTransformLCDS2AFP;
        // Like every line in this method, this simply copies the configuration value across. No
        // flag is combined with, or checked against, any other flag.
        lic.LICAFP2AFP = config.LicenseTransformAFP2AFP;
        lic.LICAFP2PDF = config.LicenseTransformAFP2PDF;
        lic.LICAFP2PS = config.LicenseTransformAFP2PS;
        lic.LICPCL2AFP = config.LicenseTransformPCL2AFP;
        lic.LICAFP2PCL = config.LicenseTransformAFP2PCL;
        lic.LICAFP2PCL6 = config.LicenseTransformAFP2PCL6;
        lic.LICOTF2AFP = config.LicenseTransformOTF2AFP;
        lic.LICOTF2PCL = config.LicenseTransformOTF2PCL;
        lic.LICOTF2PCL6 = config.LicenseTransformOTF2PCL6;
        lic.LICOTF2PS = config.LicenseTransformOTF2PS;
        lic.LICOTF2PDF = config.LicenseTransformOTF2PDF;
        lic.LICPCL2PCL = config.LicenseTransformPCL2PCL;
        lic.LICPCL2PDF = config.LicenseTransformPCL2PDF;
        lic.LICIFF2AFP = config.LicenseTransformIFF2AFP;
        lic.LICAFP2TIFF = config.LicenseTransformAFP2TIFF;
        lic.LICPCL2TIFF = config.LicenseTransformPCL2TIFF;
        lic.LICPDF2PDF = config.LicenseTransformPDF2PDF;
        lic.LICPDF2AFP = config.LicenseTransformPDF2AFP;
        lic.LICPDF2PCL = config.LicenseTransformPDF2PCL;
        lic.LICPDF2PCL6 = config.LicenseTransformPDF2PCL6;
        lic.LICPDF2PS = config.LicenseTransformPDF2PS;
        lic.LICPDF2TXT = config.LicenseTransformPDF2TXT;
        lic.LICPDF2TIFF = config.LicenseTransformPDF2TIFF;
        lic.LICPRES2PCL = config.LicenseTransformPRES2PCL;
        lic.LICPRES2PDF = config.LicenseTransformPRES2PDF;
        lic.LICPS2AFP = config.LicenseTransformPS2AFP;
        lic.LICPS2TIFF = config.LicenseTransformPS2TIFF;
        lic.LICPS2PCL = config.LicenseTransformPS2PCL;
        lic.LICPS2PDF = config.LicenseTransformPS2PDF;
        lic.LICPS2PS = config.LicenseTransformPS2PS;
        // The product-level flags are read back under the same pairings used when applying, for
        // example LicenseIDB into LICIDB.
        lic.LICIDB = config.LicenseIDB;
        lic.LICIMPRESS = config.LicenseImpress;
        lic.LICIMPRESSC = config.LicenseImpressClient;
        lic.LICIFF2PCL = config.LicenseTransformIFF2PCL;
        lic.LICIFF2PS = config.LicenseTransformIFF2PS;
        lic.LICIFF2PDF = config.LicenseTransformIFF2PDF;
        lic.LICCI = config.LicenseCI;
        lic.LICEI = config.LicenseEI;
        lic.LICMI = config.LicenseMI;
        lic.LICSI = config.LicenseSI;
        lic.LICDPE = config.LicenseDPE;
        lic.LICMFI = config.LicenseMFI;
        lic.LICWINDOWS = config.LicenseWindows;
        lic.LICMMD2AFP = config.LicenseTransformMMD2AFP;
        lic.LICMMD2PCL = config.LicenseTransformMMD2PCL;
        lic.LICMMD2PCL6 = config.LicenseTransformMMD2PCL6;
        lic.LICMMD2PDF = config.LicenseTransformMMD2PDF;
        lic.LICMMD2PS = config.LicenseTransformMMD2PS;
        // The renamed pairings are reversed here: LicenseInnovateMill feeds LICINVMILL and
        // LicenseSecureDelivery feeds LICSECDEL.
        lic.LICINVMILL = config.LicenseInnovateMill;
        lic.LICSECDEL = config.LicenseSecureDelivery;
        lic.LICXES2PCL = config.LicenseTransformXES2PCL;
        lic.LICXPS2PCL = config.LicenseTransformXPS2PCL;
        lic.LICPCL62PCL6 = config.LicenseTransformPCL62PCL6;
        lic.LICPCL62PDF = config.LicenseTransformPCL62PDF;
        lic.LICDJDE2PCL = config.LicenseTransformDJDE2PCL;
        lic.LICDJDE2PS = config.LicenseTransformDJDE2PS;
        lic.LICDJDE2PDF = config.LicenseTransformDJDE2PDF;
        lic.LICDJDE2AFP = config.LicenseTransformDJDE2AFP;
        lic.LICXES2PS = config.LicenseTransformXES2PS;
        lic.LICXES2PDF = config.LicenseTransformXES2PDF;
        lic.LICAFP2ZPL = config.LicenseTransformAFP2ZPL;
        lic.LICMMD2ZPL = config.LicenseTransformMMD2ZPL;
        lic.LICPCL2ZPL = config.LicenseTransformPCL2ZPL;
        lic.LICPDF2ZPL = config.LicenseTransformPDF2ZPL;
        lic.LICIFF2ZPL = config.LicenseTransformIFF2ZPL;
        lic.LICOTF2ZPL = config.LicenseTransformOTF2ZPL;
        // The secure-print vendor flags are read back one per vendor, for example
        // LicenseMFPsecurePrintHP into LICMFPHP.
        lic.LICMFPHP = config.LicenseMFPsecurePrintHP;
        lic.LICMFPLEXMARK = config.LicenseMFPsecurePrintLexmark;
        lic.LICMFPRICOH = config.LicenseMFPsecurePrintRicoh;
        lic.LICMFPXEROX = config.LicenseMFPsecurePrintXerox;
        lic.LICMFPFUJI = config.LicenseMFPsecurePrintFuji;
        lic.LICMFPKYOCERA = config.LicenseMFPsecurePrintKyocera;
        lic.LICMFPXT = config.LicenseMFPsecurePrintXT;
        lic.LICMFPCANON = config.LicenseMFPsecurePrintCanon;
        lic.LICMFPKONICA = config.LicenseMFPsecurePrintKonica;
        lic.LICMFPSAMSUNG = config.LicenseMFPsecurePrintSamsung;
        lic.LICMFPSHARP = config.LicenseMFPsecurePrintSHARP;
        // This is the reverse of the irregular pairing in ApplyToConfiguration:
        // LicenseInnovateAudit feeds LICAUDIT.
        lic.LICAUDIT = config.LicenseInnovateAudit;
        lic.LICMOBCONN = config.LicenseMobileConnector;
        // The plain and Pro scan flags for each vendor are restored independently, so a
        // configuration with only the Pro flag set leaves the plain flag at whatever value config
        // holds for it.
        lic.LICMFPSCANHP = config.LicenseMFPsecureScanHP;
        lic.LICMFPSCANPROHP = config.LicenseMFPsecureScanProHP;
        lic.LICMFPSCANKONICA = config.LicenseMFPsecureScanKonica;
        lic.LICMFPSCANPROKONICA = config.LicenseMFPsecureScanProKonica;
        lic.LICMFPSCANKYOCERA = config.LicenseMFPsecureScanKyocera;
        lic.LICMFPSCANPROKYOCERA = config.LicenseMFPsecureScanProKyocera;
        lic.LICMFPSCANLEXMARK = config.LicenseMFPsecureScanLexmark;
        lic.LICMFPSCANPROLEXMARK = config.LicenseMFPsecureScanProLexmark;
        lic.LICMFPSCANRICOH = config.LicenseMFPsecureScanRicoh;
        lic.LICMFPSCANPRORICOH = config.LicenseMFPsecureScanProRicoh;
        lic.LICMFPSCANSAMSUNG = config.LicenseMFPsecureScanSamsung;
        lic.LICMFPSCANPROSAMSUNG = config.LicenseMFPsecureScanProSamsung;
        lic.LICMFPSCANSHARP = config.LicenseMFPsecureScanSHARP;
        lic.LICMFPSCANPROSHARP = config.LicenseMFPsecureScanProSHARP;
        lic.LICMFPSCANXEROX = config.LicenseMFPsecureScanXerox;
        lic.LICMFPSCANPROXEROX = config.LicenseMFPsecureScanProXerox;
        // These two conversion flags are kept in the same out-of-group position as in
        // ApplyToConfiguration, which keeps the two lists line-aligned for comparison.
        lic.LICPDF2PRT = config.LicenseTransformPDF2PRT;
        lic.LICPCL2PS = config.LicenseTransformPCL2PS;
        lic.LICENTERPRISE = config.LicenseEnterprise;
        // The final group mirrors the last block of ApplyToConfiguration one for one.
        lic.LICHPADPRINT = config.LicenseHpAdvancePrint;
        lic.LICHPADSCAN = config.LicenseHpAdvanceScan;
        lic.LICHPADENTERPRISE = config.LicenseHpAdvanceEnterprise;
        lic.LICHPADWINDOWS = config.LicenseHpAdvanceWindows;
        lic.LICHPADPDM = config.LicenseHpAdvancePDM;
        lic.LICHPADEI = config.LicenseHpAdvanceEI;
        lic.LICHPADOMGR = config.LicenseHpAdvanceOutputManager;
        lic.LICHPADMI = config.LicenseHpAdvanceMI;
        lic.LICHPADIDB = config.LicenseHpAdvanceIDB;
        // After this line, lic holds every listed value taken from config. If ApplyToConfiguration
        // is then run on the result, it writes the same values back, provided the properties store
        // what they are given.
        lic.LICHPADMOBCONN = config.LicenseHpAdvanceMobileConnector;
    }
}
