using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Gateway;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.PrintJobs;
using TALMEVIO.PersonalPrint.Service.Models.Audit;
using TALMEVIO.PersonalPrint.Service.Models.Gateway;
using Microsoft.Extensions.Options;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Threading;
using Microsoft.Extensions.Logging;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Spool;
using System.Security.Principal;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Printers
{
    /// <summary>
    ///     Defines the system service that updates printers
    /// </summary>
    public interface ISystemUpdater
    {
        /// <summary>
        ///     Updates the system printers
        /// </summary>
        /// <param name="cancellationToken">Used to request cancellation of the task</param>
        /// <param name="manualRequest">Whether or not this is a manual update (true) or a kicktimeout based update (false)</param>
        /// <param name="enableDebug">Whether to enable debug (don't delete queue after update)</param>
        /// <returns>Task to track the operation's status/results</returns>
        Task UpdateAsync(CancellationToken cancellationToken,
                         bool manualRequest = false,
                         bool enableDebug = false,
                         bool savePrinterNames = false);

        /// <summary>
        ///     Checks if management printer ports are up-to-date
        /// </summary>
        /// <param name="cancellationToken">Used to request cancellation of the task</param>
        /// <returns>Task to track the operation's status/results</returns>
        Task CheckForPortChangeAsync(CancellationToken cancellationToken);
    }
}
