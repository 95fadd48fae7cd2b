using System.Diagnostics;
using System.Runtime.Versioning;
using TALMEVIO.Logging.Structured;
using TALMEVIO.PersonalPrint.Service.IO;
using TALMEVIO.VPSX.PDM;
using Microsoft.Extensions.Logging;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Printers;

/// <summary>
/// Runs the drvUtility executable from the DRVX install directory and forwards its log entries.
/// </summary>
[SupportedOSPlatform("windows")]
internal class DrvUtilityExecutor : IDrvUtilityExecutor
{
    internal const string ExecutableName = "drvUtility.exe";

    private readonly ILogger<DrvUtilityExecutor> _logger;

    public DrvUtilityExecutor(ILogger<DrvUtilityExecutor> logger)
    {
        _logger = logger;
    }

    public Task<int> AddPrinterAsync(string ippUrl, string requestor, string requestorPrimaryGroup,
                                     DrvUtilityOptions? options = default,
                                     CancellationToken cancellationToken = default)
        => ExecuteDrvUtilityAsync([DrvUtilityArguments.Install, ippUrl, requestor, requestorPrimaryGroup], options, cancellationToken);

    public Task<int> DeletePrinterAsync(string ippUrl, DrvUtilityOptions? options = default,
                                        CancellationToken cancellationToken = default)
        => ExecuteDrvUtilityAsync([DrvUtilityArguments.Delete, ippUrl], options, cancellationToken);

    public Task<int> UpdateAsync(DrvUtilityOptions? options = default, CancellationToken cancellationToken = default)
        => ExecuteDrvUtilityAsync([DrvUtilityArguments.Update], options, cancellationToken);

    public Task<int> ReportAuditDataAsync(string host, CancellationToken cancellationToken = default)
        => ExecuteDrvUtilityAsync([DrvUtilityArguments.Audit, host], null, cancellationToken);

    public async Task<int> ExecuteDrvUtilityAsync(IEnumerable<string> args,
                                                  DrvUtilityOptions? options = default,
                                                  CancellationToken cancellationToken = default)
    {
        var executable = Path.Combine(PathHelper.GetDrvxInstallDir(), ExecutableName);
        if (!File.Exists(executable))
        {
            throw new FileNotFoundException("drvUtility executable not found", executable);
        }

        var startInfo = new ProcessStartInfo(executable)
        {
            UseShellExecute = false,
            CreateNoWindow = true,
            WorkingDirectory = PathHelper.GetDrvxInstallDir()
        };
        foreach (var arg in args.Concat(GetOptionArguments(options)))
        {
            startInfo.ArgumentList.Add(arg);
        }

        using var scope = _logger.WithProperty("arguments", startInfo.ArgumentList).BeginScope();

        // The utility writes its progress to drvu.log files; the monitor hands each new entry on.
        using var monitor = options?.LogProcessor is null ? null : new DrvUtilityMonitor();
        if (monitor is not null)
        {
            monitor.LogEntryWritten += (_, e) => _ = options!.LogProcessor!(e.LogEntry);
            monitor.Start();
        }

        try
        {
            _logger.LogDebug("Starting drvUtility");
            using var process = System.Diagnostics.Process.Start(startInfo)
                ?? throw new InvalidOperationException("drvUtility could not be started");
            await process.WaitForExitAsync(cancellationToken);

            _logger.WithProperty("exitCode", process.ExitCode).LogDebug("drvUtility exited");
            return process.ExitCode;
        }
        finally
        {
            monitor?.Stop();
        }
    }

    private static IEnumerable<string> GetOptionArguments(DrvUtilityOptions? options)
    {
        if (options is null) yield break;
        if (options.SetAsDefault) yield return "/default";
        if (options.DoNotSave) yield return "/nosave";
        if (options.QuietMode) yield return "/quiet";
        if (options.SuppressPopUps) yield return "/nopopups";
        if (options.LogDebug) yield return "/debug";
        if (options.NoZoneRestrictions) yield return "/nozone";
        if (!string.IsNullOrEmpty(options.UserPrincipalName))
        {
            yield return "/upn";
            yield return options.UserPrincipalName;
        }
    }
}
