/*
 * Handles an incoming print job by binding it to a user session and handing it to that session's
 * user service. On Windows it first reads the printer's current flags from the registry and
 * persists them if they differ from the stored printer. It then resolves the session, copies the
 * session's identity onto the job, pushes the job to the session's hub connection and waits until
 * the spooler reports the job transferred. Session failures surface as SessionResolutionException.
 */
using System;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Hubs;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Printers;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Spool;
using TALMEVIO.PersonalPrint.Service.Models.Print;
using TALMEVIO.PersonalPrint.Service.Services.Session;
using Microsoft.AspNetCore.SignalR;
using Microsoft.Win32;
using TALMEVIO.Logging.Structured;
using Microsoft.Extensions.Logging;
using TALMEVIO.PersonalPrint.Service.Models.Sys;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.PrintJobs;

internal class PrintJobProcessor : IPrintJobProcessor
{
    private readonly ILogger<PrintJobProcessor> _logger;
    private readonly ISessionIDResolver _sessionIdResolver;
    private readonly IUserServiceTracker _userServiceTracker;
    private readonly IPrinterRepository _printerRepository;
    private readonly ISpooler _spooler;
    private readonly IHubContext<UserServiceHub, IUserServiceClient> _userServiceHub;

    public PrintJobProcessor(
        ILogger<PrintJobProcessor> logger,
        ISessionIDResolver sessionIdResolver,
        IUserServiceTracker userServiceTracker,
        IPrinterRepository printerRepository,
        ISpooler spooler,
        IHubContext<UserServiceHub, IUserServiceClient> userServiceHub
        )
    {
        _logger = logger;
        _sessionIdResolver = sessionIdResolver;
        _userServiceTracker = userServiceTracker;
        _printerRepository = printerRepository;
        _spooler = spooler;
        _userServiceHub = userServiceHub;
    }

    public async Task ProcessJobAsync(ManagedJob job)
    {
        // Scope properties are captured now, so the user value is the job's name before the
        // session overwrites it below.
        using var jobScope = _logger
            .WithProperty("job", job.Id.ToString())
            .WithProperty("printer", job.Printer.Id.ToString())
            .WithProperty("osPrinterName", job.OSPrinterName)
            .WithProperty("user", job.UserName)
            .BeginScope();

        _logger.LogInformation("Processing print job");

        if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
        {
            // This runs before the job is sent, so the client receives the refreshed direct and
            // policy flags.
            await CheckForPdmPrinterChangesAsync(job);
        }

        _logger.LogDebug("Attempting to resolve session ID...");
        job.SessionId = _sessionIdResolver.ResolveSessionId(job);

        // A null or empty session id means no session matched the job, and processing stops here.
        if (string.IsNullOrEmpty(job.SessionId))
        {
            throw new SessionResolutionException(
                SessionResolutionError.InvalidSessionId,
                job.SessionId,
                "Could not determine user session for print job");
        }

        using var sessionScope = _logger.WithProperty("sessionId", job.SessionId).BeginScope();

        if (!_userServiceTracker.TryGetSession(job.SessionId, out UserServiceSessionInfo session))
        {
            // should never happen because we only resolve a session ID if it has an active user service instance
            throw new SessionResolutionException(
                SessionResolutionError.NoActiveSessionFound,
                job.SessionId,
                "No user service instance currently active for session");
        }

        // The session's identity replaces whatever user fields the job arrived with, before the
        // job reaches the client.
        job.UserName = session.UserName;
        job.DomainUser = session.DomainUser;
        job.UserPrincipal = session.UserPrincipalName;
        job.UserGroups = session.GroupMembership;

        // The job goes to the single connection of the resolved session. The method completes only
        // after the spooler's transfer wait finishes.
        await _userServiceHub.Clients.Client(session.ConnectionId).PrintJobAsync(job);
        await _spooler.WaitForJobTransferAsync(job.Id);
    }


    [SupportedOSPlatform("windows")]
    private async Task CheckForPdmPrinterChangesAsync(ManagedJob job)
    {
        // check for changes to the PDM printer settings if the ipp print queue exists

        var isDirect = job.Printer.PrinterIsDirect;
        // The defaults are the printer's stored flags. A missing key, a missing value or a read
        // error therefore leaves them unchanged, and the comparison below finds nothing to update.
        var enforcePolicy = job.Printer.EnforcePolicy;

        try
        {
            _logger.LogDebug("Checking for PDM printer changes");
            using RegistryKey? key =
                Registry.LocalMachine.OpenSubKey(
                    $@"SOFTWARE\Example Software, Inc.\VPSX Printer Driver Management\Managed Printers\{job.Printer
                        .VpsxIppUrl}");
            var value = key?.GetValue("Flags");
            if (value is null)
            {
                // nothing to check because the PDM printer doesn't exist
                return;
            }

            // Bit 0x20 sets the direct flag and bit 0x40 sets the policy flag. For example, Flags
            // 0x60 yields both true, while 0x20 yields only direct.
            var flags = Convert.ToInt32(value, CultureInfo.InvariantCulture);
            isDirect = (flags & 0x020) != 0;
            enforcePolicy = (flags & 0x040) != 0;
        }
        catch (Exception e)
        {
            _logger.LogWarning(e, "Failed to check for PDM printer changes");
        }

        if (isDirect == job.Printer.PrinterIsDirect && enforcePolicy == job.Printer.EnforcePolicy)
        {
            // nothing to update
            return;
        }

        _logger.LogInformation("Detected direct or policy flag changes to printer");
        // The job's printer object is updated in memory first, so the job keeps the new flags even
        // if saving fails below.
        job.Printer.PrinterIsDirect = isDirect;
        job.Printer.EnforcePolicy = enforcePolicy;

        try
        {
            await _printerRepository.AddOrUpdateAsync(job.Printer);
        }
        catch (Exception e)
        {
            _logger.LogWarning(e, "Failed to update printer with detected PDM changes");
        }
    }
}
