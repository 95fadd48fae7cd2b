using TALMEVIO.PersonalPrint.Service.Models.Print.Policy;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Policy
{
    /// <summary>
    ///     Defines the downloader for print policy data from Personal Print Server
    /// </summary>
    internal interface IPolicyDownloader
    {
        /// <summary>
        ///     Downloads the policy data from Personal Print Server
        /// </summary>
        /// <param name="path">The path to the data on the server</param>
        /// <returns>Whether the download was successful</returns>
        Task<bool> DownloadPolicyData(string path);

        /// <summary>
        ///     Downloads the printer commands for the given data's policy from Personal Print
        ///     Server
        /// </summary>
        /// <param name="path">The path to the commands on the server</param>
        /// <returns>Whether the download was successful</returns>
        Task<bool> DownloadPrinterCommands(string path);
    }
}
