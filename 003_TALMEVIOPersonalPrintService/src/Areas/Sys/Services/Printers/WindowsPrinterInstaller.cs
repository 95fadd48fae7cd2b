/*
 * Installs a VPSX printer on Windows by running the driver utility through IDrvUtilityExecutor and
 * relaying its progress to IInstallStatusNotifier. InstallPrinterAsync builds the utility options
 * with a log callback. Each log line is forwarded as a numbered log event and passed to
 * ParseStatusEvent. ParseStatusEvent turns recognized status codes and error texts into progress
 * events and can record an error on the install as it goes. After the utility returns, its exit
 * code sets the error only if no log line already did. A success produces a minimal ManagedPrinter
 * and a completion notice, and the same install object is mutated and returned.
 */
using System.Runtime.Versioning;
using TALMEVIO.Logging.Structured;
using TALMEVIO.PersonalPrint.Service.Configuration;
using TALMEVIO.PersonalPrint.Service.Models.Print;
using TALMEVIO.PersonalPrint.Service.Models.PrinterManagement;
using TALMEVIO.VPSX;
using TALMEVIO.VPSX.PDM;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Printers;

[SupportedOSPlatform("windows")]
internal class WindowsPrinterInstaller : IPrinterInstaller
{
    private readonly IDrvUtilityExecutor _drvUtilityExecutor;
    private readonly IInstallStatusNotifier _statusNotifier;
    private readonly ILogger<WindowsPrinterInstaller> _logger;
    private readonly IOptionsMonitor<SystemServiceConfig> _systemServiceOptions;

    public WindowsPrinterInstaller(
        IDrvUtilityExecutor drvUtilityExecutor, 
        IInstallStatusNotifier statusNotifier,
        ILogger<WindowsPrinterInstaller> logger,
        IOptionsMonitor<SystemServiceConfig> systemServiceOptions)
    {
        _drvUtilityExecutor = drvUtilityExecutor;
        _statusNotifier = statusNotifier;
        _logger = logger;
        _systemServiceOptions = systemServiceOptions;
    }

    /// <summary>
    /// Installs the printer and returns the install with its error code. If successful, it will contain the printer
    /// </summary>
    public async Task<ManagedPrinterInstall> InstallPrinterAsync(ManagedPrinterInstall install)
    {
        // The scope attaches ippUrl to every log entry written inside this method, including those
        // from the callback.
        using var _ = _logger.WithProperty("ippUrl", install.VpsxIppUrl).BeginScope();
        
        var ippUrl = install.VpsxIppUrl;
        
        //validate ippUrl
        if (!ManagedPrinterId.TryCreateFromVpsxUri(ippUrl, out var printerId))
        {
            // Returns the install with RequestFailed and no printer; nothing is sent to the
            // notifier in this case.
            _logger.LogError("Invalid VPSX IPP URL for printer install");
            install.Error = PrinterAddErrorType.RequestFailed;
            return install;
        }
        
        //set up parameters for add printer request
        var lineNumber = 1; 
        
        DrvUtilityOptions opts= new DrvUtilityOptions
        {
            SetAsDefault = install.MakeSystemDefault,
            DoNotSave = install.DoNotRegister,
            QuietMode = true,
            SuppressPopUps = true,
            UserPrincipalName = install.RequestorUpn,
            LogProcessor = async entry =>
            {
                //log
                var logTypeText = entry.LogType.ToString().ToUpperInvariant() + ":";
                // Left-aligns the type label in nine characters so texts line up, e.g. an Error
                // entry becomes "ERROR:" plus three spaces, then a space and the text.
                var logText = $"{logTypeText,-9} {entry.Text}";
                await _statusNotifier.NotifyLogEventAsync(install, new PrinterInstallLogEntry { Text = logText, 
                    LineNumber = lineNumber++});
                
                //get and log if applicable status update
                var status = ParseStatusEvent(install, entry);
                // Entries without a status (null from ParseStatusEvent) are only forwarded as log
                // text.
                if (status == null) return;
                    
                _logger.WithProperty("ippUrl", install.VpsxIppUrl)
                    .WithProperty("requestor", install.Requestor)
                    .WithProperty("errorType", status.ErrorType)
                    .WithProperty("statusType", status.StatusType)
                    .WithProperty("progress", status.Progress)
                    .LogTrace("Received printer install status update");
                    
                await _statusNotifier.NotifyStatusAsync(install, status);
            }
        };
        
        //add printer
        try
        {
            
            // An initial Loading event at 1 percent goes out before the utility starts, so clients
            // see activity before its first log entry.
            await _statusNotifier.NotifyStatusAsync(install, new PrinterAddStatusEvent
            {
                IppUrl = install.VpsxIppUrl,
                StatusType = PrinterAddStatusType.Loading,
                Progress = 1
            });
            
            var svcConfigValue = _systemServiceOptions.CurrentValue;
            // The property pattern also covers a null CurrentValue, which leaves
            // NoZoneRestrictions at its default.
            if (svcConfigValue is {NoZoneRestrictions: true})
                opts.NoZoneRestrictions = true;
            
            var result = await _drvUtilityExecutor.AddPrinterAsync(ippUrl, install.Requestor,
                    install.RequestorPrimaryGroup, opts);
            // An error already recorded by ParseStatusEvent from the log output is kept over the
            // exit code mapping, e.g. NoDriverDefined from status 1001 stays even if the utility
            // returns 5.
            if (install.Error == PrinterAddErrorType.None)
            {
                // Exit codes 0 to 5 map to fixed error types; any other value, including a
                // negative one, becomes Unknown.
                install.Error = result switch
                {
                    0 => PrinterAddErrorType.None,
                    1 => PrinterAddErrorType.ServiceNotAvailable,
                    2 => PrinterAddErrorType.InvalidArguments,
                    3 => PrinterAddErrorType.SystemApiError,
                    4 => PrinterAddErrorType.RequestMonitoringTimedOut,
                    5 => PrinterAddErrorType.RequestFailed,
                    _ => PrinterAddErrorType.Unknown,
                };
            }
        }
        catch (FileNotFoundException err)
        {
            // Exceptions raised inside the try, from the notifier or the utility, become error
            // types here instead of propagating, so the caller still gets the install back.
            _logger.LogError(err, "Failed to execute printer install command");
            install.Error = PrinterAddErrorType.CommandNotFound;
        }
        catch (InvalidOperationException err)
        {
            _logger.LogError(err, "Failed to execute printer install command");
            install.Error = PrinterAddErrorType.InvalidArguments;
        }
        catch (Exception err)
        {
            install.Error = PrinterAddErrorType.Unknown;
            _logger.LogError(err, "Failed to execute printer install command");
        }
        // Success also requires that no log entry set an error during the run.
        if (install.Error == PrinterAddErrorType.None)
        {
            _logger.LogInformation("Printer added successfully");
            
            install.Printer = new ManagedPrinter() {
                Id= printerId,
                VpsxIppUrl= ippUrl }; //only need this to know for sure the install worked.
            
            await _statusNotifier.NotifyInstallCompleteAsync(install);
        }
        else
        {
            _logger.LogWarning("Printer add failed");
        }
        
        return install;
    }

    /// <summary>
    /// If the log entry contains information about installation status, this will create an appropriate status event
    /// </summary>
    private PrinterAddStatusEvent? ParseStatusEvent(ManagedPrinterInstall install, DrvUtilityLogEntry entry)
    {
        //we only parse error events for successful return status conditions - e.g. driver needs to be installed and requestor doesn't have rights
        if (entry.LogType != DrvUtilityLogType.Error 
            && entry.LogType != DrvUtilityLogType.Status 
            && entry.LogType != DrvUtilityLogType.Message) return null;

        // Message entries, and Error entries whose text matches none of the phrases below, come
        // back as events with StatusType None and no progress, so they still reach the notifier
        // with their log text.
        var err = PrinterAddErrorType.None;
        var evt = new PrinterAddStatusEvent()
        {
            IppUrl = install.VpsxIppUrl,
            LogText = entry.LogType + ": " + entry.Text,
            StatusType = PrinterAddStatusType.None
        };
        
        // Status codes map to a fixed progress percentage that rises through the install stages.
        // DeletePrinter and NotifyQueues set a stage without progress, and any unlisted code
        // yields no event at all.
        if (entry.LogType == DrvUtilityLogType.Status)
        {
            switch (entry.StatusType)
            {
                case DrvUtilityStatusType.Started:  // 0
                case DrvUtilityStatusType.UpdatePrinter:  // 100
                    evt.Progress = 15;
                    evt.StatusType = PrinterAddStatusType.AddingPrinter;
                    break;
                case DrvUtilityStatusType.DownloadingBegin: //10
                    evt.Progress = 20;
                    evt.StatusType = PrinterAddStatusType.DownloadingDriver;
                    break;
                case DrvUtilityStatusType.ExtractDriverFiles: //12
                    evt.Progress = 29;
                    evt.StatusType = PrinterAddStatusType.ExtractingDriverFiles;
                    break;
                case DrvUtilityStatusType.InstallDriver:  //20
                case DrvUtilityStatusType.InstallDriverPackage:  //22
                case DrvUtilityStatusType.UpdateDriver: //120
                    evt.Progress = 30;
                    evt.StatusType = PrinterAddStatusType.InstallingDriver;
                    break;
                case DrvUtilityStatusType.CreatePrinter:  //24
                    evt.Progress = 50;
                    evt.StatusType = PrinterAddStatusType.CreatingPrinterObject;
                    break;
                case DrvUtilityStatusType.DeletePrinter:  //30
                    evt.StatusType = PrinterAddStatusType.DeletingPrinterObject;
                    break;
                case DrvUtilityStatusType.SetDefaultPrintOpts: //40
                    evt.Progress = 70;
                    evt.StatusType = PrinterAddStatusType.ApplyingPrinterOptions;
                    break;
                case DrvUtilityStatusType.SetPrinterSecurity:  //60
                    evt.Progress = 75;
                    evt.StatusType = PrinterAddStatusType.SettingPrinterSecurity;
                    break;
                case DrvUtilityStatusType.SetPrinterOptions: //50
                    evt.Progress = 85;
                    evt.StatusType = PrinterAddStatusType.ApplyingVpsxPrinterPreferences;
                    break;
                case DrvUtilityStatusType.WritePersonalPrintManagerXml:  //70
                    evt.Progress = 95;
                    evt.StatusType = PrinterAddStatusType.LoggingPrinterAdd;
                    break;
                case DrvUtilityStatusType.NotifyQueues:  //124
                    evt.StatusType = PrinterAddStatusType.ReplacingPrinterObject;
                    break;
                // Codes from 1001 on are failures: they set only the error here, and the block at
                // the end marks the event as Failed.
                case DrvUtilityStatusType.NoDriverDefined: // 1001
                    err = PrinterAddErrorType.NoDriverDefined;
                    break;
                case DrvUtilityStatusType.InvalidVpsxOrNoMatchingDriver: // 1002
                    err = PrinterAddErrorType.InvalidVpsxOrNoMatchingDriver;
                    break;
                case DrvUtilityStatusType.InvalidPrintUri: // 1003
                    err = PrinterAddErrorType.InvalidPrinterUrlOrIEZone;
                    break;
                case DrvUtilityStatusType.DatabaseConnectionBroken: // 1004
                    err = PrinterAddErrorType.PrinterNotFound;
                    break;
                case DrvUtilityStatusType.LimitedPrinterRegistrations: // 1005
                    err = PrinterAddErrorType.PrinterNotLicensed;
                    break;
                default:
                    return null;
            }
        }
        else if (entry.LogType == DrvUtilityLogType.Error)
        {
            // Matching is an ordinal, case-sensitive substring search. Connection, send and proxy
            // failures count as the service being unavailable; registration, receive and TLS
            // failures count as a failed request.
            if (entry.Text.Contains("HTTP SERVER RETURNED ERROR STATUS")
                || entry.Text.Contains("IPP Connect request failed errno")
                || entry.Text.Contains("IPP send request failed errno")
                || entry.Text.Contains("Proxy request failed")
                )
            {
                err = PrinterAddErrorType.ServiceNotAvailable;
            }
            else if (entry.Text.Contains("Personal Print Manager printer registration failed")
                || entry.Text.Contains("IPP receive response failed errno")
                || entry.Text.Contains("Error during TLS/SSL request errno"))
            {
                err = PrinterAddErrorType.RequestFailed;
            }
        }
        if (err != PrinterAddErrorType.None)
        {
            _logger
                .WithProperty("errorType", err)
                .WithProperty("ippUrl", install.VpsxIppUrl)
                .LogError("Printer installation failed");
            // Writing install.Error here is what lets the error survive the exit code check in
            // InstallPrinterAsync; a later failing entry overwrites an earlier one.
            evt.ErrorType = install.Error = err;
            evt.StatusType = PrinterAddStatusType.Failed;
            // Failed events report 100 percent, which ends the progress sequence.
            evt.Progress = 100;
        }
        
        return evt;
    }
}
