/*
 * Declares two asynchronous operations that each take a single ManagedJob, one for its status and
 * one for cleaning it up. Neither returns a value, so callers get back only completion or a
 * faulted task.
 */
using TALMEVIO.Gateway.API.Client;
using TALMEVIO.Migration.WebApi.Client;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.DSR;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Gateway;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Gateway.Notifications;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Printers;
using TALMEVIO.PersonalPrint.Service.Models.Print;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using System.Security;
using TALMEVIO.Gateway.API.Models.PrintServer;
using TALMEVIO.Gateway.API.Models;
using Microsoft.Extensions.DependencyInjection;
using TALMEVIO.PersonalPrint.Service.Models.Audit;
using TALMEVIO.Gateway.API.Models.Audit;
using System.Threading.Tasks;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Spool
{
    /// <summary>
    /// Both members act on the same ManagedJob model, so a caller can pass the one job object to
    /// each call in turn.
    /// </summary>
    public interface ILocalJobManager
    {
        Task UpdateJobStatusAsync(ManagedJob job);

        Task CleanUpJobAsync(ManagedJob job);
    }
}
