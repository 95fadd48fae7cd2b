using TALMEVIO.PersonalPrint.Service.Configuration;
using TALMEVIO.PersonalPrint.Service.Configuration.Printing;
using TALMEVIO.PersonalPrint.Service.Services.Print;

namespace TALMEVIO.PersonalPrint.Service.Services.VPSX
{
    /// <summary>
    /// Hands out print server sources; callers must check IsEnabled first, because the getters do
    /// not.
    /// </summary>
    internal interface IPrintServerServiceProvider
    {
        /// <summary>
        /// Indicates whether VPSX support is enabled based on the provided configuration.
        /// </summary>
        bool IsEnabled(AuthenticationConfig config);

        /// <summary>
        /// Returns the printer source.
        /// <para>
        /// WARNING: This does NOT check if VPSX supports is enabled.
        /// </para>
        /// </summary>
        IPrintServerPrinterSource GetPrinterSource();
        /// <summary>
        /// Returns the job source.
        /// <para>
        /// WARNING: This does NOT check if VPSX supports is enabled.
        /// </para>
        /// </summary>
        IPrintServerJobSource GetPrintJobSource();
        /// <summary>
        /// Returns the location source.
        /// <para>
        /// WARNING: This does NOT check if VPSX supports is enabled.
        /// </para>
        /// </summary>
        IPrintServerLocationSource GetLocationSource();

        /// <summary>
        /// Returns the props source.
        /// <para>
        /// WARNING: This does NOT check if VPSX supports is enabled.
        /// </para>
        /// </summary>
        ICustomPrinterPropertiesSource GetCustomPrinterPropertiesSource();
    }

}
