/*
 * Bundles four sources, one each for printers, jobs, locations and custom printer properties,
 * behind a single provider; each getter returns the instance it was constructed with. Subclasses
 * decide only whether the provider applies, through IsEnabled, which the routing service checks
 * against the current authentication settings before using any source.
 */
using TALMEVIO.PersonalPrint.Service.Configuration;

namespace TALMEVIO.PersonalPrint.Service.Services.VPSX
{
    public abstract class AbstractPrintServerServiceProvider<TPrinters, TJobs, TLocations, TCustomProperties>(
        TPrinters printersSource,
        TJobs jobsSource,
        TLocations locationsSource,
        TCustomProperties customPrinterPropertiesSource) : IPrintServerServiceProvider
        where TPrinters : IPrintServerPrinterSource
        where TJobs : IPrintServerJobSource
        where TLocations : IPrintServerLocationSource
        where TCustomProperties : ICustomPrinterPropertiesSource
    {
        public abstract bool IsEnabled(AuthenticationConfig config);

        public IPrintServerPrinterSource GetPrinterSource()
        {
            return printersSource;
        }

        public IPrintServerJobSource GetPrintJobSource()
        {
            return jobsSource;
        }

        public IPrintServerLocationSource GetLocationSource()
        {
            return locationsSource;
        }

        public ICustomPrinterPropertiesSource GetCustomPrinterPropertiesSource()
        {
            return customPrinterPropertiesSource;
        }
    }
}
