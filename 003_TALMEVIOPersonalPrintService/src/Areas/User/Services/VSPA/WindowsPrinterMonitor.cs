/*
 * Watches the local Windows spooler for printer add and delete notifications and for
 * default-printer changes, and mirrors them into the VSPA session through IVspaPrinterSource. Each
 * kind of change is gated by a flag read live from VspaConfiguration. Start subscribes the spooler
 * handler and starts both monitors, and Stop undoes this. The default-printer handler is
 * subscribed in the constructor and removed only in Dispose. Add and delete handling recomputes
 * the difference between managed, locally installed and session-mapped printers instead of using
 * the notification's printer.
 */
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.Director;
using TALMEVIO.PersonalPrint.Service.Configuration;
using TALMEVIO.PersonalPrint.Service.Services.VSPA;
using TALMEVIO.PersonalPrint.Service.Services.PrinterManagement;
using TALMEVIO.Gateway.API.Models.PrintServer.VSPA;
using System.Runtime.Versioning;
using TALMEVIO.Win32;
using TALMEVIO.Win32.Print;
using TALMEVIO.Win32.Print.ChangeMonitor;
using Microsoft.Extensions.Options;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.VSPA;

/// <summary>
/// Object for monitoring printer changes to the local Windows system
/// </summary>
[SupportedOSPlatform("windows")]
public sealed class WindowsPrinterMonitor : IPrinterMonitor
{
    private readonly PrinterChangeMonitor _monitor = new();
    private readonly IVspaPrinterSource _vspaPrinterSource;
    private readonly IVspaSessionSource _vspaSessionSource;
    private readonly IVspaLocalPrinterManager _vspaLocalPrinterManager;
    private readonly IOptionsMonitor<VspaConfiguration> _vspaConfig;
    private readonly WindowsDefaultPrinterMonitor _defaultPrinterMonitor;
    private readonly ILogger<WindowsPrinterMonitor> _logger;
    /// <summary>
    /// Guards Start and Stop against repeated calls; it is set only after every start step has
    /// succeeded.
    /// </summary>
    private bool _running;

    /// <summary>
    /// Constructs a new instance
    /// </summary>
    /// <param name="vspaPrinterSource">VSPA session-level printer manager</param>
    /// <param name="vspaSessionSource">VSPA session source</param>
    /// <param name="vspaLocalPrinterManager">Data source for managed printer data</param>
    /// <param name="vspaConfig">VSPA configuration</param>
    /// <param name="defaultPrinterMonitor">Monitor for default printer changes</param>
    /// <param name="logger">Logging service</param>
    public WindowsPrinterMonitor(IVspaPrinterSource vspaPrinterSource, IVspaSessionSource vspaSessionSource, IVspaLocalPrinterManager vspaLocalPrinterManager, IOptionsMonitor<VspaConfiguration> vspaConfig, WindowsDefaultPrinterMonitor defaultPrinterMonitor, ILogger<WindowsPrinterMonitor> logger)
    {
        _vspaPrinterSource = vspaPrinterSource;
        _vspaSessionSource = vspaSessionSource;
        _vspaLocalPrinterManager = vspaLocalPrinterManager;
        _vspaConfig = vspaConfig;
        _defaultPrinterMonitor = defaultPrinterMonitor;
        _logger = logger;

        _defaultPrinterMonitor.DefaultPrinterChanged += OnDefaultChangedAsync;
    }

    /// <summary>
    /// Starts the monitor
    /// </summary>
    /// <param name="cancellationToken">Cancellation token</param>
    public void Start(CancellationToken cancellationToken)
    {
        if (_running)
        {
            return;
        }

        _logger.LogInformation("Starting local printer monitoring");
        // Cancelling the token stops monitoring; Stop returns early if starting had failed.
        cancellationToken.Register(Stop);

        // Only add and delete notifications are requested; other spooler changes raise no events
        // here.
        const PrinterChangeFilter filter = PrinterChangeFilter.PRINTER_CHANGE_ADD_PRINTER | PrinterChangeFilter.PRINTER_CHANGE_DELETE_PRINTER;
        try
        {
            // The monitor starts before the handler is attached, so a Win32PrintException here
            // leaves no subscription and _running false.
            _monitor.Start(null, filter, PrinterChangeOptions.None, null, null, AccessMask.PRINTER_ACCESS_USE);
            _monitor.ChangeEvent += OnPrinterChangeAsync;
            _defaultPrinterMonitor.Start(cancellationToken);
            _running = true;
        }
        catch (Win32PrintException ex)
        {
            // Only Win32PrintException is caught and logged; callers can check IsRunning to see
            // whether starting worked.
            _logger.LogError(ex, "Failed to start local printer monitor.");
        }
    }

    /// <summary>
    /// Stops the monitor
    /// </summary>
    public void Stop()
    {
        if (!_running)
        {
            return;
        }

        _logger.LogInformation("Stopping local printer monitoring");
        // The ChangeEvent handler is removed on Stop; a later Start subscribes it again.
        _monitor.ChangeEvent -= OnPrinterChangeAsync;
        _monitor.Stop();
        _defaultPrinterMonitor.Stop();
        _running = false;
    }

    /// <summary>
    /// Checks whether monitor is running
    /// </summary>
    /// <returns>True, if running</returns>
    public bool IsRunning() => _running;

    /// <summary>
    /// Event handler for receiving printer change event notifications from <see cref="PrinterChangeMonitor"/>
    /// and handling each of them as appropriate.
    /// </summary>
    /// <param name="sender">Monitor instance</param>
    /// <param name="e">Event details</param>
    private async void OnPrinterChangeAsync(object? sender, PrinterChangeNotificationEvent e)
    {
        try
        {
            // The session is fetched lazily and shared, so a notification that carries both add
            // and delete bits costs a single GetSessionInfoAsync call.
            VspaSession session = null;
            // HasFlag is used because one notification can combine both bits, in which case both
            // branches run.
            if (e.Changes.HasFlag(PrinterChangeFilter.PRINTER_CHANGE_ADD_PRINTER))
            {
                // CurrentValue is read on each event, so a reloaded configuration applies without
                // restarting the monitor.
                if (_vspaConfig.CurrentValue.ReportPrinterAdd)
                {
                    _logger.LogInformation("A local printer has been added");
                    session = await _vspaSessionSource.GetSessionInfoAsync();
                    var addedPrinters = await GetChangedPrintersAsync(session, PrinterChanges.Added);
                    foreach (var printerUrl in addedPrinters)
                    {
                        await _vspaPrinterSource.AddPrinterAsync(session, printerUrl, false);
                    }
                }
                else
                {
                    _logger.LogTrace("Ignoring add printer change event due to VSPA configuration");
                }
            }

            if (e.Changes.HasFlag(PrinterChangeFilter.PRINTER_CHANGE_DELETE_PRINTER))
            {
                if (_vspaConfig.CurrentValue.ReportPrinterDelete)
                {
                    _logger.LogInformation("A local printer has been deleted");
                    // ??= reuses the session from the add branch, or fetches one if that branch
                    // did not run.
                    var removedPrinters = await GetChangedPrintersAsync(session ??= await _vspaSessionSource.GetSessionInfoAsync(), PrinterChanges.Removed);
                    foreach (var destination in removedPrinters)
                    {
                        await _vspaPrinterSource.RemovePrinterAsync(session, destination);
                    }
                }
                else
                {
                    _logger.LogTrace("Ignoring delete printer change event due to VSPA configuration");
                }
            }
        }
        catch (Exception ex)
        {
            // Exceptions are caught here because one escaping an async void handler cannot be
            // observed by the caller and can terminate the process.
            _logger.LogError(ex, "Failed to handle local printer change.");
        }
    }

    /// <summary>
    /// Event handler for receiving notifications from <see cref="WindowsDefaultPrinterMonitor"/> and forwarding them where applicable.
    /// </summary>
    /// <param name="sender">Monitor instance</param>
    /// <param name="printerName">Local printer name</param>
    private async void OnDefaultChangedAsync(object? sender, string printerName)
    {
        // Checked before any lookup, so a disabled flag costs no VSPA calls.
        if (!_vspaConfig.CurrentValue.ReportDefaultPrinter)
        {
            _logger.LogTrace("Ignoring default printer change event due to VSPA configuration");
            return;
        }

        try
        {
            var managed = await _vspaLocalPrinterManager.GetManagedPrintersAsync();
            // This is an exact, case-sensitive name match. If the new default is not a managed
            // printer, null is passed on to SetDefaultPrinterAsync.
            var printer = managed.FirstOrDefault(m => m.LocalPrinterName.Equals(printerName));

            bool roamingDefault = _vspaConfig.CurrentValue.RoamingDefaultPrinter;

            await _vspaPrinterSource.SetDefaultPrinterAsync(await _vspaSessionSource.GetSessionInfoAsync(), printer, roamingDefault);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "Failed to handle default printer change.");
        }
    }

    /// <summary>
    /// Compares managed printers with locally installed ones (LocalPrinterName against FullName)
    /// and with session-mapped ones (Name against Name). Example: managed A and B are defined, only
    /// A is installed locally, and only B is mapped. Added returns A's VpsxIppUrl, because A is
    /// installed but not mapped. Removed returns "B", because B is mapped but no longer installed.
    /// </summary>
    private async Task<List<string>> GetChangedPrintersAsync(VspaSession session, PrinterChanges status)
    {
        var managedPrinters = (await _vspaLocalPrinterManager.GetManagedPrintersAsync()).ToList();
        var localPrinters = (await _vspaLocalPrinterManager.GetLocalPrintersAsync()).ToList();
        // A null result from the VSPA source is treated as no mapped printers.
        var vspaPrinters = (await _vspaPrinterSource.GetVspaPrintersAsync(session))?.ToList() ?? new List<Models.VSPA.VspaMappedPrinter>();

        switch (status)
        {
            case PrinterChanges.Added:
                // Entries that LocalPrinterNameComparer treats as equal are reported once.
                return managedPrinters.Distinct(new LocalPrinterNameComparer())
                    .Where(m => localPrinters.Any(l => l.FullName.Equals(m.LocalPrinterName)) && !vspaPrinters.Any(v => v.Name.Equals(m.Name)))
                    .Select(m => m.VpsxIppUrl)
                    .ToList();
            case PrinterChanges.Removed:
                return managedPrinters.Distinct(new LocalPrinterNameComparer())
                    .Where(m => !localPrinters.Any(l => l.FullName.Equals(m.LocalPrinterName)) && vspaPrinters.Any(v => v.Name.Equals(m.Name)))
                    .Select(m => m.Name)
                    .ToList();
            // Any other status yields an empty list, so nothing is added or removed.
            default:
                return new List<string>();
        }
    }

    /// <inheritdoc/>
    public void Dispose()
    {
        // Removes both handlers so no further notifications reach this instance after disposal.
        if (_monitor is not null)
        {
            _monitor.ChangeEvent -= OnPrinterChangeAsync;
        }
        _defaultPrinterMonitor.DefaultPrinterChanged -= OnDefaultChangedAsync;
    }
}
