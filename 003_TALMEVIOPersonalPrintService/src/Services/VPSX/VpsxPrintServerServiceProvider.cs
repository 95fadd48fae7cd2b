/*
 * Combines the VPSX printer, job, location and custom printer property sources into the shared
 * print server provider base.
 */
using TALMEVIO.PersonalPrint.Service.Configuration;
using TALMEVIO.PersonalPrint.Service.Models.VPSX;
using TALMEVIO.PersonalPrint.Service.Services.Print;
using TALMEVIO.PersonalPrint.Service.Services.UI;

namespace TALMEVIO.PersonalPrint.Service.Services.VPSX;

internal class VpsxPrintServerServiceProvider : AbstractPrintServerServiceProvider<VpsxPrinterSource, VpsxPrintJobSource, VpsxLocationSource, VmcfxCustomPrinterPropertiesSource>
{
    public VpsxPrintServerServiceProvider(VpsxPrinterSource printerSource, VpsxPrintJobSource printJobSource, VpsxLocationSource locationSource, VmcfxCustomPrinterPropertiesSource customPrinterPropertiesSource) : base(printerSource, printJobSource, locationSource, customPrinterPropertiesSource)
    {
    }

    public override bool IsEnabled(AuthenticationConfig config)
    {
        // The configuration is not consulted: VPSX services report enabled for every
        // authentication setup.
        return true;
    }
}
