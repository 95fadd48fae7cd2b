/*
 * Submits managed jobs for printing, either with the caller's connection id or as a retry, each
 * returning a JobSubmitResult. GroupMembershipChanged carries session info when group membership
 * changes.
 */
using System;
using System.Threading.Tasks;
using Serilog;
using TALMEVIO.Gateway.API.Models.DirectoryServices;
using TALMEVIO.PersonalPrint.Service.IO;
using TALMEVIO.PersonalPrint.Service.Security;
using TALMEVIO.PersonalPrint.Service.Configuration;
using System.Threading;
using TALMEVIO.PersonalPrint.Service.Models.Sys;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Print;

public interface IPrintService
{
    event EventHandler<UserServiceSessionInfo> GroupMembershipChanged;
    Task<JobSubmitResult> PrintAsync(Models.Print.ManagedJob job, string connectionId, CancellationToken cancellationToken = default);

    Task<JobSubmitResult> RetryAsync(Models.Print.ManagedJob job, CancellationToken cancellationToken = default);
}
