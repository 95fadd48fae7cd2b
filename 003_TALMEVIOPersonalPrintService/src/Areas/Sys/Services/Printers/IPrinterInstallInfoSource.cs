using TALMEVIO.Gateway.API.Models.PrintServer;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Printers
{
    /// <summary>
    /// Defines a source of the install information for a printer
    /// </summary>
    public interface IPrinterInstallInfoSource
    {
        /// <summary>
        /// Retrieves the Windows install information for the printer
        /// </summary>
        /// <param name="ippUrl">The printer ipp url</param>
        /// <param name="installType">The install type</param>
        /// <param name="cancellationToken">To cancel the operation</param>
        /// <returns>The Windows install information</returns>
        Task<PrinterWindowsInstallInfo> GetPrinterWindowsInstallInfoAsync(string ippUrl,
                                                                          string installType = "new",
                                                                          CancellationToken cancellationToken = default);

        /// <summary>
        /// Retrieves the CUPS install information for the printer
        /// </summary>
        /// <param name="ippUrl">The printer ipp url</param>
        /// <param name="cancellationToken">To cancel the operation</param>
        /// <returns>The CUPS install information</returns>
        Task<PrinterCupsInstallInfo> GetPrinterCupsInstallInfoAsync(string ippUrl,
                                                                    CancellationToken cancellationToken = default);

        /// <summary>
        /// Downloads a driver file for the printer
        /// </summary>
        /// <param name="ippUrl">The printer ipp url</param>
        /// <param name="filename">The name of the file to download</param>
        /// <param name="filetype">The type of the file to download</param>
        /// <param name="outputPath">Where to write the downloaded file</param>
        Task<long> DownloadDriverFileAsync(string ippUrl, string filename, string filetype, string outputPath);
    }
}
