/*
 * Converts license flags in both directions between the string properties of an
 * IStringPrinterLicensing object and the nullable booleans of a PrinterConfiguration.
 * ApplyToConfiguration reads each string through StringToBool and writes the result to the
 * matching config property. UpdateFromConfiguration walks the same properties in the same order
 * and writes them back through BoolToString. The two private helpers hold all the conversion
 * rules, while the ten HP Advance values at the end of each method are copied without conversion.
 * Neither method keeps state, so the two can be called in any order.
 */
using TALMEVIO.VPSX.SOAP.Operations;


namespace TALMEVIO.VPSX.SOAP.Operations {
    /// <summary>
    /// Holds only static helpers and extension methods; nothing is cached between calls, so each
    /// result depends only on the two objects passed in.
    /// </summary>
    public static class StringPrinterLicensingExtensions {
        /// <summary>
        /// Parses a flag into true, false or null, where null means absent or not recognized. For
        /// example, "yes" becomes "YES" and returns true, while " Y" with a leading space matches
        /// no case and returns null, because nothing is trimmed.
        /// </summary>
        private static bool? StringToBool(string str) {
            // The null-conditional call turns a null input into a null switch value, which falls
            // to the default branch instead of throwing. ToUpperInvariant makes matching ignore
            // case without depending on the current culture.
            switch (str?.ToUpperInvariant()) {
                // Four accepted spellings of true, compared after upper-casing, so "y", "Yes" and
                // "true" all count.
                case "Y":
                case "YES":
                case "1":
                case "TRUE": return true;
                // Four matching spellings of false; "0" and "N" are treated the same as "NO".
                case "N":
                case "NO":
                case "0":
                case "FALSE": return false;
                // Empty strings, other numbers such as "2" and any other word all end here, so a
                // caller cannot tell an unknown value from a missing one.
                default: return null;
            }
        }
        /// <summary>
        /// Formats a flag for the string side, producing only null, "No" or "Yes", and StringToBool
        /// reads each of these back to the same value.
        /// </summary>
        private static string BoolToString(bool? b) {
            // A null flag stays null, so an unset license is written as a missing string rather
            // than as "No".
            if(b is null) {
                return null;
            }
            // A non-null flag that is not false can only be true, so this single test separates
            // "No" from "Yes".
            if(b.Value == false) {
                return "No";
            }
            // Only true reaches this line, so a value read from "1" is written back as "Yes", not
            // as "1".
            return "Yes";
        }
        /// <summary>
        /// Copies every license value from lic into config and overwrites each target even when the
        /// source string is null or not recognized, so earlier values in config are not kept. If
        /// lic or config is null, the first statement throws a NullReferenceException before any
        /// property is written.
        /// </summary>
        public static void ApplyToConfiguration(this IStringPrinterLicensing lic, PrinterConfiguration config) {
            // The first 104 statements, down to LicenseEnterprise, all go through StringToBool:
            // "Y", "1" or "TRUE" in LICOMGR sets LicenseOutputManager to true, and anything not
            // recognized sets it to null.
            config.LicenseOutputManager = StringToBool(lic.LICOMGR);
            config.LicensePDM = StringToBool(lic.LICPDM);
            // Each transform flag is mapped on its own and no statement reads another flag, so the
            // order of these assignments does not change the result.
            config.LicenseTransformLCDS2PCL = StringToBool(lic.LICLCDS2PCL);
            config.LicenseTransformLCDS2PDF = StringToBool(lic.LICLCDS2PDF);
            config.LicenseTransformLCDS2PS = StringToBool(lic.LICLCDS2PS);
            config.LicenseTransformLCDS2AFP = StringToBool(lic.LICLCDS2AFP);
            config.LicenseTransformAFP2AFP = StringToBool(lic.LICAFP2AFP);
            config.LicenseTransformAFP2PDF = StringToBool(lic.LICAFP2PDF);
            config.LicenseTransformAFP2PS = StringToBool(lic.LICAFP2PS);
            config.LicenseTransformPCL2AFP = StringToBool(lic.LICPCL2AFP);
            config.LicenseTransformAFP2PCL = StringToBool(lic.LICAFP2PCL);
            config.LicenseTransformAFP2PCL6 = StringToBool(lic.LICAFP2PCL6);
            config.LicenseTransformOTF2AFP = StringToBool(lic.LICOTF2AFP);
            config.LicenseTransformOTF2PCL = StringToBool(lic.LICOTF2PCL);
            config.LicenseTransformOTF2PCL6 = StringToBool(lic.LICOTF2PCL6);
            config.LicenseTransformOTF2PS = StringToBool(lic.LICOTF2PS);
            config.LicenseTransformOTF2PDF = StringToBool(lic.LICOTF2PDF);
            config.LicenseTransformPCL2PCL = StringToBool(lic.LICPCL2PCL);
            config.LicenseTransformPCL2PDF = StringToBool(lic.LICPCL2PDF);
            config.LicenseTransformIFF2AFP = StringToBool(lic.LICIFF2AFP);
            config.LicenseTransformAFP2TIFF = StringToBool(lic.LICAFP2TIFF);
            config.LicenseTransformPCL2TIFF = StringToBool(lic.LICPCL2TIFF);
            config.LicenseTransformPDF2PDF = StringToBool(lic.LICPDF2PDF);
            config.LicenseTransformPDF2AFP = StringToBool(lic.LICPDF2AFP);
            config.LicenseTransformPDF2PCL = StringToBool(lic.LICPDF2PCL);
            config.LicenseTransformPDF2PCL6 = StringToBool(lic.LICPDF2PCL6);
            config.LicenseTransformPDF2PS = StringToBool(lic.LICPDF2PS);
            config.LicenseTransformPDF2TXT = StringToBool(lic.LICPDF2TXT);
            config.LicenseTransformPDF2TIFF = StringToBool(lic.LICPDF2TIFF);
            config.LicenseTransformPRES2PCL = StringToBool(lic.LICPRES2PCL);
            config.LicenseTransformPRES2PDF = StringToBool(lic.LICPRES2PDF);
            config.LicenseTransformPS2AFP = StringToBool(lic.LICPS2AFP);
            config.LicenseTransformPS2TIFF = StringToBool(lic.LICPS2TIFF);
            config.LicenseTransformPS2PCL = StringToBool(lic.LICPS2PCL);
            config.LicenseTransformPS2PDF = StringToBool(lic.LICPS2PDF);
            config.LicenseTransformPS2PS = StringToBool(lic.LICPS2PS);
            config.LicenseIDB = StringToBool(lic.LICIDB);
            config.LicenseImpress = StringToBool(lic.LICIMPRESS);
            config.LicenseImpressClient = StringToBool(lic.LICIMPRESSC);
            config.LicenseTransformIFF2PCL = StringToBool(lic.LICIFF2PCL);
            config.LicenseTransformIFF2PS = StringToBool(lic.LICIFF2PS);
            config.LicenseTransformIFF2PDF = StringToBool(lic.LICIFF2PDF);
            config.LicenseCI = StringToBool(lic.LICCI);
            config.LicenseEI = StringToBool(lic.LICEI);
            config.LicenseMI = StringToBool(lic.LICMI);
            config.LicenseSI = StringToBool(lic.LICSI);
            config.LicenseDPE = StringToBool(lic.LICDPE);
            config.LicenseMFI = StringToBool(lic.LICMFI);
            config.LicenseWindows = StringToBool(lic.LICWINDOWS);
            config.LicenseTransformMMD2AFP = StringToBool(lic.LICMMD2AFP);
            config.LicenseTransformMMD2PCL = StringToBool(lic.LICMMD2PCL);
            config.LicenseTransformMMD2PCL6 = StringToBool(lic.LICMMD2PCL6);
            config.LicenseTransformMMD2PDF = StringToBool(lic.LICMMD2PDF);
            config.LicenseTransformMMD2PS = StringToBool(lic.LICMMD2PS);
            config.LicenseInnovateMill = StringToBool(lic.LICINVMILL);
            config.LicenseSecureDelivery = StringToBool(lic.LICSECDEL);
            config.LicenseTransformXES2PCL = StringToBool(lic.LICXES2PCL);
            config.LicenseTransformXPS2PCL = StringToBool(lic.LICXPS2PCL);
            config.LicenseTransformPCL62PCL6 = StringToBool(lic.LICPCL62PCL6);
            config.LicenseTransformPCL62PDF = StringToBool(lic.LICPCL62PDF);
            config.LicenseTransformDJDE2PCL = StringToBool(lic.LICDJDE2PCL);
            config.LicenseTransformDJDE2PS = StringToBool(lic.LICDJDE2PS);
            config.LicenseTransformDJDE2PDF = StringToBool(lic.LICDJDE2PDF);
            config.LicenseTransformDJDE2AFP = StringToBool(lic.LICDJDE2AFP);
            config.LicenseTransformXES2PS = StringToBool(lic.LICXES2PS);
            config.LicenseTransformXES2PDF = StringToBool(lic.LICXES2PDF);
            config.LicenseTransformAFP2ZPL = StringToBool(lic.LICAFP2ZPL);
            config.LicenseTransformMMD2ZPL = StringToBool(lic.LICMMD2ZPL);
            config.LicenseTransformPCL2ZPL = StringToBool(lic.LICPCL2ZPL);
            config.LicenseTransformPDF2ZPL = StringToBool(lic.LICPDF2ZPL);
            config.LicenseTransformIFF2ZPL = StringToBool(lic.LICIFF2ZPL);
            config.LicenseTransformOTF2ZPL = StringToBool(lic.LICOTF2ZPL);
            // The MFPsecurePrint flags map one to one, but the names on the two sides are spelled
            // differently, so LICMFPXT feeds LicenseMFPsecurePrintXT. A new flag needs a matching
            // line in both methods.
            config.LicenseMFPsecurePrintHP = StringToBool(lic.LICMFPHP);
            config.LicenseMFPsecurePrintLexmark = StringToBool(lic.LICMFPLEXMARK);
            config.LicenseMFPsecurePrintRicoh = StringToBool(lic.LICMFPRICOH);
            config.LicenseMFPsecurePrintXerox = StringToBool(lic.LICMFPXEROX);
            config.LicenseMFPsecurePrintFuji = StringToBool(lic.LICMFPFUJI);
            config.LicenseMFPsecurePrintKyocera = StringToBool(lic.LICMFPKYOCERA);
            config.LicenseMFPsecurePrintXT = StringToBool(lic.LICMFPXT);
            config.LicenseMFPsecurePrintCanon = StringToBool(lic.LICMFPCANON);
            config.LicenseMFPsecurePrintKonica = StringToBool(lic.LICMFPKONICA);
            config.LicenseMFPsecurePrintSamsung = StringToBool(lic.LICMFPSAMSUNG);
            config.LicenseMFPsecurePrintSHARP = StringToBool(lic.LICMFPSHARP);
            config.LicenseInnovateAudit = StringToBool(lic.LICAUDIT);
            config.LicenseMobileConnector = StringToBool(lic.LICMOBCONN);
            // Scan flags come in pairs, a plain variant and a Pro variant, and each variant is
            // read from its own string.
            config.LicenseMFPsecureScanHP = StringToBool(lic.LICMFPSCANHP);
            config.LicenseMFPsecureScanProHP = StringToBool(lic.LICMFPSCANPROHP);
            config.LicenseMFPsecureScanKonica = StringToBool(lic.LICMFPSCANKONICA);
            config.LicenseMFPsecureScanProKonica = StringToBool(lic.LICMFPSCANPROKONICA);
            config.LicenseMFPsecureScanKyocera = StringToBool(lic.LICMFPSCANKYOCERA);
            config.LicenseMFPsecureScanProKyocera = StringToBool(lic.LICMFPSCANPROKYOCERA);
            config.LicenseMFPsecureScanLexmark = StringToBool(lic.LICMFPSCANLEXMARK);
            config.LicenseMFPsecureScanProLexmark = StringToBool(lic.LICMFPSCANPROLEXMARK);
            config.LicenseMFPsecureScanRicoh = StringToBool(lic.LICMFPSCANRICOH);
            config.LicenseMFPsecureScanProRicoh = StringToBool(lic.LICMFPSCANPRORICOH);
            config.LicenseMFPsecureScanSamsung = StringToBool(lic.LICMFPSCANSAMSUNG);
            config.LicenseMFPsecureScanProSamsung = StringToBool(lic.LICMFPSCANPROSAMSUNG);
            config.LicenseMFPsecureScanSHARP = StringToBool(lic.LICMFPSCANSHARP);
            config.LicenseMFPsecureScanProSHARP = StringToBool(lic.LICMFPSCANPROSHARP);
            config.LicenseMFPsecureScanXerox = StringToBool(lic.LICMFPSCANXEROX);
            config.LicenseMFPsecureScanProXerox = StringToBool(lic.LICMFPSCANPROXEROX);
            config.LicenseTransformPDF2PRT = StringToBool(lic.LICPDF2PRT);
            config.LicenseTransformPCL2PS = StringToBool(lic.LICPCL2PS);
            // LicenseEnterprise is the last value converted by StringToBool; the values after it
            // are copied without parsing.
            config.LicenseEnterprise = StringToBool(lic.LICENTERPRISE);
            // The ten HP Advance values are assigned directly, with no StringToBool call, so they
            // pass through unchanged and none of the Y/N parsing rules above apply to them.
            config.LicenseHpAdvancePrint = lic.LICHPADPRINT;
            config.LicenseHpAdvanceScan = lic.LICHPADSCAN;
            config.LicenseHpAdvanceEnterprise = lic.LICHPADENTERPRISE;
            config.LicenseHpAdvanceWindows = lic.LICHPADWINDOWS;
            config.LicenseHpAdvancePDM = lic.LICHPADPDM;
            config.LicenseHpAdvanceEI = lic.LICHPADEI;
            config.LicenseHpAdvanceOutputManager = lic.LICHPADOMGR;
            config.LicenseHpAdvanceMI = lic.LICHPADMI;
            config.LicenseHpAdvanceIDB = lic.LICHPADIDB;
            config.LicenseHpAdvanceMobileConnector = lic.LICHPADMOBCONN;
        }
        /// <summary>
        /// Does the reverse of ApplyToConfiguration: it writes every license string in lic from
        /// config, turning null into null, false into "No" and true into "Yes". A null lic or
        /// config throws a NullReferenceException before anything is written.
        /// </summary>
        public static void UpdateFromConfiguration(this IStringPrinterLicensing lic, PrinterConfiguration config) {
            // Trace for one flag: if LICOMGR held "1", ApplyToConfiguration reads it as true and
            // this line writes back "Yes". A string that StringToBool did not recognize comes back
            // here as null.
            lic.LICOMGR = BoolToString(config.LicenseOutputManager);
            lic.LICPDM = BoolToString(config.LicensePDM);
            lic.LICLCDS2PCL = BoolToString(config.LicenseTransformLCDS2PCL);
            lic.LICLCDS2PDF = BoolToString(config.LicenseTransformLCDS2PDF);
            lic.LICLCDS2PS = BoolToString(config.LicenseTransformLCDS2PS);
            lic.LICLCDS2AFP = BoolToString(config.LicenseTransformLCDS2AFP);
            lic.LICAFP2AFP = BoolToString(config.LicenseTransformAFP2AFP);
            lic.LICAFP2PDF = BoolToString(config.LicenseTransformAFP2PDF);
            lic.LICAFP2PS = BoolToString(config.LicenseTransformAFP2PS);
            lic.LICPCL2AFP = BoolToString(config.LicenseTransformPCL2AFP);
            lic.LICAFP2PCL = BoolToString(config.LicenseTransformAFP2PCL);
            lic.LICAFP2PCL6 = BoolToString(config.LicenseTransformAFP2PCL6);
            lic.LICOTF2AFP = BoolToString(config.LicenseTransformOTF2AFP);
            lic.LICOTF2PCL = BoolToString(config.LicenseTransformOTF2PCL);
            lic.LICOTF2PCL6 = BoolToString(config.LicenseTransformOTF2PCL6);
            lic.LICOTF2PS = BoolToString(config.LicenseTransformOTF2PS);
            lic.LICOTF2PDF = BoolToString(config.LicenseTransformOTF2PDF);
            lic.LICPCL2PCL = BoolToString(config.LicenseTransformPCL2PCL);
            lic.LICPCL2PDF = BoolToString(config.LicenseTransformPCL2PDF);
            lic.LICIFF2AFP = BoolToString(config.LicenseTransformIFF2AFP);
            lic.LICAFP2TIFF = BoolToString(config.LicenseTransformAFP2TIFF);
            lic.LICPCL2TIFF = BoolToString(config.LicenseTransformPCL2TIFF);
            lic.LICPDF2PDF = BoolToString(config.LicenseTransformPDF2PDF);
            lic.LICPDF2AFP = BoolToString(config.LicenseTransformPDF2AFP);
            lic.LICPDF2PCL = BoolToString(config.LicenseTransformPDF2PCL);
            lic.LICPDF2PCL6 = BoolToString(config.LicenseTransformPDF2PCL6);
            lic.LICPDF2PS = BoolToString(config.LicenseTransformPDF2PS);
            lic.LICPDF2TXT = BoolToString(config.LicenseTransformPDF2TXT);
            lic.LICPDF2TIFF = BoolToString(config.LicenseTransformPDF2TIFF);
            lic.LICPRES2PCL = BoolToString(config.LicenseTransformPRES2PCL);
            lic.LICPRES2PDF = BoolToString(config.LicenseTransformPRES2PDF);
            lic.LICPS2AFP = BoolToString(config.LicenseTransformPS2AFP);
            lic.LICPS2TIFF = BoolToString(config.LicenseTransformPS2TIFF);
            lic.LICPS2PCL = BoolToString(config.LicenseTransformPS2PCL);
            lic.LICPS2PDF = BoolToString(config.LicenseTransformPS2PDF);
            lic.LICPS2PS = BoolToString(config.LicenseTransformPS2PS);
            lic.LICIDB = BoolToString(config.LicenseIDB);
            lic.LICIMPRESS = BoolToString(config.LicenseImpress);
            lic.LICIMPRESSC = BoolToString(config.LicenseImpressClient);
            lic.LICIFF2PCL = BoolToString(config.LicenseTransformIFF2PCL);
            lic.LICIFF2PS = BoolToString(config.LicenseTransformIFF2PS);
            lic.LICIFF2PDF = BoolToString(config.LicenseTransformIFF2PDF);
            lic.LICCI = BoolToString(config.LicenseCI);
            lic.LICEI = BoolToString(config.LicenseEI);
            lic.LICMI = BoolToString(config.LicenseMI);
            lic.LICSI = BoolToString(config.LicenseSI);
            lic.LICDPE = BoolToString(config.LicenseDPE);
            lic.LICMFI = BoolToString(config.LicenseMFI);
            lic.LICWINDOWS = BoolToString(config.LicenseWindows);
            lic.LICMMD2AFP = BoolToString(config.LicenseTransformMMD2AFP);
            lic.LICMMD2PCL = BoolToString(config.LicenseTransformMMD2PCL);
            lic.LICMMD2PCL6 = BoolToString(config.LicenseTransformMMD2PCL6);
            lic.LICMMD2PDF = BoolToString(config.LicenseTransformMMD2PDF);
            lic.LICMMD2PS = BoolToString(config.LicenseTransformMMD2PS);
            lic.LICINVMILL = BoolToString(config.LicenseInnovateMill);
            lic.LICSECDEL = BoolToString(config.LicenseSecureDelivery);
            lic.LICXES2PCL = BoolToString(config.LicenseTransformXES2PCL);
            lic.LICXPS2PCL = BoolToString(config.LicenseTransformXPS2PCL);
            lic.LICPCL62PCL6 = BoolToString(config.LicenseTransformPCL62PCL6);
            lic.LICPCL62PDF = BoolToString(config.LicenseTransformPCL62PDF);
            lic.LICDJDE2PCL = BoolToString(config.LicenseTransformDJDE2PCL);
            lic.LICDJDE2PS = BoolToString(config.LicenseTransformDJDE2PS);
            lic.LICDJDE2PDF = BoolToString(config.LicenseTransformDJDE2PDF);
            lic.LICDJDE2AFP = BoolToString(config.LicenseTransformDJDE2AFP);
            lic.LICXES2PS = BoolToString(config.LicenseTransformXES2PS);
            lic.LICXES2PDF = BoolToString(config.LicenseTransformXES2PDF);
            lic.LICAFP2ZPL = BoolToString(config.LicenseTransformAFP2ZPL);
            lic.LICMMD2ZPL = BoolToString(config.LicenseTransformMMD2ZPL);
            lic.LICPCL2ZPL = BoolToString(config.LicenseTransformPCL2ZPL);
            lic.LICPDF2ZPL = BoolToString(config.LicenseTransformPDF2ZPL);
            lic.LICIFF2ZPL = BoolToString(config.LicenseTransformIFF2ZPL);
            lic.LICOTF2ZPL = BoolToString(config.LicenseTransformOTF2ZPL);
            // Each MFPsecurePrint line here mirrors one in ApplyToConfiguration; a property
            // missing from either method would not survive a round trip through config.
            lic.LICMFPHP = BoolToString(config.LicenseMFPsecurePrintHP);
            lic.LICMFPLEXMARK = BoolToString(config.LicenseMFPsecurePrintLexmark);
            lic.LICMFPRICOH = BoolToString(config.LicenseMFPsecurePrintRicoh);
            lic.LICMFPXEROX = BoolToString(config.LicenseMFPsecurePrintXerox);
            lic.LICMFPFUJI = BoolToString(config.LicenseMFPsecurePrintFuji);
            lic.LICMFPKYOCERA = BoolToString(config.LicenseMFPsecurePrintKyocera);
            lic.LICMFPXT = BoolToString(config.LicenseMFPsecurePrintXT);
            lic.LICMFPCANON = BoolToString(config.LicenseMFPsecurePrintCanon);
            lic.LICMFPKONICA = BoolToString(config.LicenseMFPsecurePrintKonica);
            lic.LICMFPSAMSUNG = BoolToString(config.LicenseMFPsecurePrintSamsung);
            lic.LICMFPSHARP = BoolToString(config.LicenseMFPsecurePrintSHARP);
            lic.LICAUDIT = BoolToString(config.LicenseInnovateAudit);
            lic.LICMOBCONN = BoolToString(config.LicenseMobileConnector);
            // Plain and Pro scan flags are written separately, so changing
            // LicenseMFPsecureScanProHP alone leaves LICMFPSCANHP at whatever its own config value
            // gives.
            lic.LICMFPSCANHP = BoolToString(config.LicenseMFPsecureScanHP);
            lic.LICMFPSCANPROHP = BoolToString(config.LicenseMFPsecureScanProHP);
            lic.LICMFPSCANKONICA = BoolToString(config.LicenseMFPsecureScanKonica);
            lic.LICMFPSCANPROKONICA = BoolToString(config.LicenseMFPsecureScanProKonica);
            lic.LICMFPSCANKYOCERA = BoolToString(config.LicenseMFPsecureScanKyocera);
            lic.LICMFPSCANPROKYOCERA = BoolToString(config.LicenseMFPsecureScanProKyocera);
            lic.LICMFPSCANLEXMARK = BoolToString(config.LicenseMFPsecureScanLexmark);
            lic.LICMFPSCANPROLEXMARK = BoolToString(config.LicenseMFPsecureScanProLexmark);
            lic.LICMFPSCANRICOH = BoolToString(config.LicenseMFPsecureScanRicoh);
            lic.LICMFPSCANPRORICOH = BoolToString(config.LicenseMFPsecureScanProRicoh);
            lic.LICMFPSCANSAMSUNG = BoolToString(config.LicenseMFPsecureScanSamsung);
            lic.LICMFPSCANPROSAMSUNG = BoolToString(config.LicenseMFPsecureScanProSamsung);
            lic.LICMFPSCANSHARP = BoolToString(config.LicenseMFPsecureScanSHARP);
            lic.LICMFPSCANPROSHARP = BoolToString(config.LicenseMFPsecureScanProSHARP);
            lic.LICMFPSCANXEROX = BoolToString(config.LicenseMFPsecureScanXerox);
            lic.LICMFPSCANPROXEROX = BoolToString(config.LicenseMFPsecureScanProXerox);
            lic.LICPDF2PRT = BoolToString(config.LicenseTransformPDF2PRT);
            lic.LICPCL2PS = BoolToString(config.LicenseTransformPCL2PS);
            // LicenseEnterprise is the last flag formatted by BoolToString; the lines below copy
            // the HP Advance values as they are.
            lic.LICENTERPRISE = BoolToString(config.LicenseEnterprise);
            // The HP Advance values skip BoolToString, so they are written back in whatever form
            // config holds them, not as "Yes" or "No".
            lic.LICHPADPRINT = config.LicenseHpAdvancePrint;
            lic.LICHPADSCAN = config.LicenseHpAdvanceScan;
            lic.LICHPADENTERPRISE = config.LicenseHpAdvanceEnterprise;
            lic.LICHPADWINDOWS = config.LicenseHpAdvanceWindows;
            lic.LICHPADPDM = config.LicenseHpAdvancePDM;
            lic.LICHPADEI = config.LicenseHpAdvanceEI;
            lic.LICHPADOMGR = config.LicenseHpAdvanceOutputManager;
            lic.LICHPADMI = config.LicenseHpAdvanceMI;
            lic.LICHPADIDB = config.LicenseHpAdvanceIDB;
            lic.LICHPADMOBCONN = config.LicenseHpAdvanceMobileConnector;
        }
    }
}
