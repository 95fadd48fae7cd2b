using TALMEVIO.Gateway.API.Client;
using TALMEVIO.Gateway.API.Models;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Gateway;
using TALMEVIO.PersonalPrint.Service.Models.PrinterManagement;
using Microsoft.Extensions.Options;
using System.Threading;
using System.Linq;

using System.Net.Sockets;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.LPR;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Spool;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Gateway.Notifications;
using System.Text.Json;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.PrintJobs;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Policy;
using TALMEVIO.PersonalPrint.Service.Models.PrinterManagement;
using TALMEVIO.PersonalPrint.Service.Models.Audit;
using TALMEVIO.PersonalPrint.Service.Models.Print.Policy;
using TALMEVIO.PersonalPrint.Service.Models;
using System.Collections.Concurrent;
using Microsoft.Win32;
using TALMEVIO.Migration.WebApi.Models.Deployment;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Printers
{
    /// <summary>
    ///     Defines a service that monitors and manages the current printers on the system
    /// </summary>
    public interface IPrinterUpdater
    {
        /// <summary>
        ///     Updates the local managed printers from the server 
        /// </summary>
        /// <param name="context">The update context</param>
        /// <param name="cancellationToken">Used to request cancellation of the task</param>
        /// <returns>Task to track the operation's status/results</returns>
        Task UpdatePrintersAsync(SystemUpdateContext context, CancellationToken cancellationToken);

        /// <summary>
        ///     Updates management printer ports from the server if current and latest ports don't match
        /// </summary>
        /// <param name="cancellationToken">Used to request cancellation of the task</param>
        /// <returns>Task to track the operation's status/results</returns>
        Task UpdateIfPortsChangedAsync(CancellationToken cancellationToken);
    }
}
