/*
 * Mirrors printer changes made on this machine to the VSPA printer source: installs, uninstalls,
 * deletions of managed printers and default-printer changes. Start attaches four handlers to the
 * system-service, printer-deleter and default-printer event sources. Stop, or cancelling the token
 * given to Start, detaches them again. Each handler reads the current VSPA configuration when its
 * event arrives, so toggling a reporting flag takes effect without a restart. It then fetches
 * session info and calls the printer source, logging any failure of that step instead of letting
 * it escape.
 */
using TALMEVIO.Gateway.API.Models.PrintServer.VSPA;
using TALMEVIO.PersonalPrint.Service.Configuration;
using TALMEVIO.PersonalPrint.Service.Models.PrinterManagement;
using TALMEVIO.PersonalPrint.Service.Services.VSPA;
using TALMEVIO.PersonalPrint.Service.Extensions;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using Microsoft.Extensions.Logging;
using System.Threading;
using System.Diagnostics.CodeAnalysis;
using TALMEVIO.PersonalPrint.Service.Services.PrinterManagement;
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.PrinterManagement;
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.SystemService;
using TALMEVIO.Logging.Structured;
using System.Diagnostics.Contracts;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.VSPA;
public sealed class ManagedPrinterMonitor : IPrinterMonitor, IDisposable {
    private readonly IVspaSessionSource _vspaSessionSource;
    private readonly IVspaPrinterSource _vspaPrinterSource;
    private readonly IVspaLocalPrinterManager _vspaLocalPrinterManager;
    private readonly IOptionsMonitor<VspaConfiguration> _vspaConfig;
    private readonly ILocalPrinterDeleter _localPrinterDeleter;
    private readonly ISystemServiceEventSource _systemServiceEvents;
    private readonly IDefaultPrinterManager _defaultPrinterManager;
    private readonly ILogger<ManagedPrinterMonitor> _logger;
    /// <summary>
    /// True while the four handlers are attached. Start and Stop check it so that repeated calls
    /// neither subscribe twice, which would report every event twice, nor unsubscribe twice.
    /// </summary>
    private bool _running;
    public ManagedPrinterMonitor(IVspaSessionSource vspaSessionSource, IVspaPrinterSource vspaPrinterSource, IVspaLocalPrinterManager vspaLocalPrinterManager,
        IOptionsMonitor<VspaConfiguration> vspaConfig, ILocalPrinterDeleter localPrinterDeleter, ISystemServiceEventSource systemServiceEvents, IDefaultPrinterManager defaultPrinterManager, ILogger<ManagedPrinterMonitor> logger) {
        _vspaSessionSource = vspaSessionSource;
        _vspaPrinterSource = vspaPrinterSource;
        _vspaLocalPrinterManager = vspaLocalPrinterManager;
        _vspaConfig = vspaConfig;
        _localPrinterDeleter = localPrinterDeleter;
        _systemServiceEvents = systemServiceEvents;
        _defaultPrinterManager = defaultPrinterManager;
        _logger = logger;
    }
    public void Start(CancellationToken cancellationToken) {
        if (_running) {
            return;
        }

        _logger.LogInformation($"Starting managed printer monitoring");
        // Cancelling the token runs the same Stop as an explicit call, so the handlers are
        // detached and _running is cleared.
        cancellationToken.Register(Stop);
        _systemServiceEvents.PrinterInstalled += PrinterInstalledAsync;
        _systemServiceEvents.PrinterUninstalled += PrinterUninstalledAsync;
        _localPrinterDeleter.PrinterDeleted += PrinterDeletedAsync;
        _defaultPrinterManager.DefaultPrinterChanged += DefaultPrinterChangedAsync;
        // Set only after all four subscriptions are in place, so a later Stop removes exactly what
        // was added.
        _running = true;
    }
    public void Stop() {
        if (!_running) {
            return;
        }

        _logger.LogInformation($"Stopping managed printer monitoring");
        _systemServiceEvents.PrinterInstalled -= PrinterInstalledAsync;
        _systemServiceEvents.PrinterUninstalled -= PrinterUninstalledAsync;
        _localPrinterDeleter.PrinterDeleted -= PrinterDeletedAsync;
        _defaultPrinterManager.DefaultPrinterChanged -= DefaultPrinterChangedAsync;
        _running = false;
    }
    public bool IsRunning() => _running;
    /// <summary>
    /// Event handler signatures return void, so these handlers are async void and the raiser cannot
    /// await them. The try/catch in each is where failures of the reporting call are caught and
    /// logged.
    /// </summary>
    private async void PrinterInstalledAsync(object? sender, PrinterInstalledEvent? e) {
        if (!_vspaConfig.CurrentValue.ReportPrinterAdd) {
            _logger.LogTrace("Ignoring printer installed event due to VSPA configuration");
            return;
        }

        try {
            // The session lookup completes before AddPrinterAsync runs, and its result is passed
            // as the first argument alongside the event's IPP URL.
            await _vspaPrinterSource.AddPrinterAsync(await _vspaSessionSource.GetSessionInfoAsync(), e.VpsxIppUrl, false);
        } catch (Exception ex) {
            _logger.LogError(ex, "Failed to report installed printer");
        }
    }
    /// <summary>
    /// This handler is gated by ReportPrinterDelete, the same flag as PrinterDeletedAsync. It
    /// reports the removal using the VPSX printer name carried on the event's printer.
    /// </summary>
    private async void PrinterUninstalledAsync(object? sender, PrinterInstalledEvent? e) {
        if (!_vspaConfig.CurrentValue.ReportPrinterDelete) {
            _logger.LogTrace("Ignoring printer uninstalled event due to VSPA configuration");
            return;
        }

        try {
            await _vspaPrinterSource.RemovePrinterAsync(await _vspaSessionSource.GetSessionInfoAsync(), e.Printer.VpsxPrinterName);
        } catch (Exception ex) {
            _logger.LogError(ex, "Failed to report uninstalled printer");
        }
    }
    private async void PrinterDeletedAsync(object? sender, PrinterDeletedEvent? e) {
        if (!_vspaConfig.CurrentValue.ReportPrinterDelete) {
            _logger.LogTrace("Ignoring printer deleted event due to VSPA configuration");
            return;
        }

        try {
            // The deleted-printer event carries only a local name, so the managed mappings are
            // loaded to find the matching VPSX URL.
            var printers = await _vspaLocalPrinterManager.GetManagedPrintersAsync();
            // This is an exact, case-sensitive string match on the local printer name. If several
            // mappings share a name, the first one returned is used.
            var printer = printers.FirstOrDefault(m => m.LocalPrinterName.Equals(e.PrinterName));
            if (printer == null) {
                _logger.WithProperty("printerName", e.PrinterName).LogError("Cancelling report. Deleted printer not found");
                return;
            }
            // The name sent for removal is the part SubstringAfterLast extracts from the mapping's
            // IPP URL at its last '/', not the local printer name.
            await _vspaPrinterSource.RemovePrinterAsync(await _vspaSessionSource.GetSessionInfoAsync(), printer.VpsxIppUrl.SubstringAfterLast('/'));
        } catch (Exception ex) {
            _logger.LogError(ex, "Failed to report deleted printer");
        }
    }
    private async void DefaultPrinterChangedAsync(object? sender, DefaultPrinterChangedEvent? e) {
        if (!_vspaConfig.CurrentValue.ReportDefaultPrinter) {
            _logger.LogTrace("Ignoring default printer change event due to VSPA configuration");
            return;
        }

        try {
            var printers = await _vspaLocalPrinterManager.GetManagedPrintersAsync();
            // Unlike the delete path, a missing match does not stop the report here: printer can
            // be null and is passed to SetDefaultPrinterAsync as is.
            var printer = printers.FirstOrDefault(m => m.LocalPrinterName.Equals(e.LocalPrinterName));
            // Read from the current configuration at event time, so a changed roaming setting
            // applies to the next default-printer change.
            var roamingDefault = _vspaConfig.CurrentValue.RoamingDefaultPrinter;
            await _vspaPrinterSource.SetDefaultPrinterAsync(await _vspaSessionSource.GetSessionInfoAsync(), printer, roamingDefault);
        } catch (Exception ex) {
            _logger.LogError(ex, "Failed to report default printer change");
        }
    }
    /// <summary>
    /// Detaches the same four handlers as Stop, but does so without checking _running and without
    /// logging.
    /// </summary>
    public void Dispose() {
        _systemServiceEvents.PrinterInstalled -= PrinterInstalledAsync;
        _systemServiceEvents.PrinterUninstalled -= PrinterUninstalledAsync;
        _localPrinterDeleter.PrinterDeleted -= PrinterDeletedAsync;
        _defaultPrinterManager.DefaultPrinterChanged -= DefaultPrinterChangedAsync;
    }
}
