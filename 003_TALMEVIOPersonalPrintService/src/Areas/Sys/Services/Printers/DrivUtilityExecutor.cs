using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.LPR;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Printers;
using System.Collections;
using System.Text.Json;
using System.Threading;
using TALMEVIO.PersonalPrint.Service.Models.Print;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Printers
{
    /// <summary>
    ///     Describes the arguments supplied to the drvUtility utility
    /// </summary>
    public static class DrvUtilityArguments {
        /// <summary>
        /// The values below are the literal verbs passed to the drvUtility tool. Changing a string
        /// changes the command the tool receives.
        /// </summary>
        public const string AddDriver = "adddrv";
        public const string ModifyDriver = "moddrv";
        public const string Connect = "connect";
        public const string Install = "install";
        public const string Delete = "delete";
        public const string Update = "update";
        public const string Audit = "audit";
    }

    /// <summary>
    ///     Defines a service that runs the DrvUtility to add printers.
    /// </summary>
    public interface IDrvUtilityExecutor
    {
        /// <summary>
        ///     Executes the drvUtility utility to perform the installation of a printer
        /// </summary>
        /// <returns>The exit code of the utility.</returns>
        Task<int> ExecuteDrvUtilityAsync(IEnumerable<string> args,
                                         DrvUtilityOptions? options = default,
                                         CancellationToken cancellationToken = default);

        /// <summary>
        ///     Installs the printer at the given IPP URL for the requestor
        /// </summary>
        /// <returns>The exit code of the utility.</returns>
        Task<int> AddPrinterAsync(string ippUrl, string requestor, string requestorPrimaryGroup,
                                  DrvUtilityOptions? options = default,
                                  CancellationToken cancellationToken = default);

        /// <summary>
        ///     Deletes the printer installed from the given IPP URL
        /// </summary>
        /// <returns>The exit code of the utility.</returns>
        Task<int> DeletePrinterAsync(string ippUrl, DrvUtilityOptions? options = default,
                                     CancellationToken cancellationToken = default);

        /// <summary>
        ///     Updates the printers managed by the utility
        /// </summary>
        /// <returns>The exit code of the utility.</returns>
        Task<int> UpdateAsync(DrvUtilityOptions? options = default, CancellationToken cancellationToken = default);

        /// <summary>
        ///     Reports the utility's audit data to the given host
        /// </summary>
        /// <returns>The exit code of the utility.</returns>
        Task<int> ReportAuditDataAsync(string host, CancellationToken cancellationToken = default);
    }
}
