/*
 * Reads and installs the printers that the system service manages, through IPC, for the CUPS
 * platforms. Reading asks the system service for managed printers only and turns each one into a
 * mapping. Installing subscribes to the system service's install-status and log events, sends the
 * install request, and relays only the events whose URL matches the requested one. It can then
 * make the new printer the CUPS default. The handlers exist only while AddPrinterAsync runs, and
 * the current-status and current-log lookups always report that nothing is known.
 */
using System.Runtime.Versioning;
using TALMEVIO.Cups;
using TALMEVIO.Logging.Structured;
using TALMEVIO.PersonalPrint.Service.Areas.User.IPC;
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.SystemService;
using TALMEVIO.PersonalPrint.Service.Models.Print;
using TALMEVIO.PersonalPrint.Service.Models.PrinterManagement;
using TALMEVIO.PersonalPrint.Service.Services.PrinterManagement;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.PrinterManagement;

[SupportedOSPlatform("linux")]
[SupportedOSPlatform("osx")]
internal class CupsLocalVpsxPrinterMappingSource : ILocalVpsxPrinterMappingSource
{
	private readonly ILogger<CupsLocalVpsxPrinterMappingSource> _logger;

	private readonly ISystemServiceIpc _system;

	private readonly ISystemServiceEventSource _systemServiceEvents;

	private readonly ICupsInterface _cupsInterface;

	public event EventHandler<PrinterAddStatusEvent> InstallStatusChanged;
	public event EventHandler<PrinterInstallLogEvent> InstallLogEvent;

	public CupsLocalVpsxPrinterMappingSource(ISystemServiceIpc system, ISystemServiceEventSource systemServiceEvents, ICupsInterface cupsInterface, ILogger<CupsLocalVpsxPrinterMappingSource> logger)
	{
		_system = system ?? throw new ArgumentNullException("system");
		_systemServiceEvents = systemServiceEvents ?? throw new ArgumentNullException("systemServiceEvents");
		_cupsInterface = cupsInterface ?? throw new ArgumentNullException("cupsInterface");
		_logger = logger ?? throw new ArgumentNullException("logger");
	}

	/// <summary>
	/// Keeps no per-URL install state, so every caller gets false and a null event; progress
	/// arrives only through InstallStatusChanged while an add is running.
	/// </summary>
	public bool TryGetCurrentAddStatus(string ippUrl, out PrinterAddStatusEvent e)
	{
		e = null;
		return false;
	}

	/// <summary>
	/// Same as the status lookup: the result is always false, with an empty log and line number 0.
	/// </summary>
	public bool TryGetCurrentLog(string ippUrl, out string log, out int lineNumber)
	{
		log = string.Empty;
		lineNumber = 0;
		return false;
	}

	public async Task<IEnumerable<LocalVpsxPrinterMapping>> GetLocalVpsxPrinterMappingsAsync()
	{
		// onlyManaged is true, which is why every mapping below is marked IsManaged without
		// checking.
		IEnumerable<ManagedPrinter> managedPrinters = await _system.GetPrintersAsync(onlyManaged: true);
		List<LocalVpsxPrinterMapping> mappings = managedPrinters.Select((ManagedPrinter p) => new LocalVpsxPrinterMapping
		{
			LocalPrinterName = p.LocalName,
			VpsxIppUrl = p.VpsxIppUrl,
			IsManaged = true,
			IsPolicy = p.EnforcePolicy,
			IsDirect = p.PrinterIsDirect
		}).ToList();
		// The guard skips building one dictionary per printer when trace logging is off.
		if (_logger.IsEnabled(LogLevel.Trace))
		{
			_logger.WithProperty("printers", mappings.Select((LocalVpsxPrinterMapping x) => new Dictionary<string, object>
			{
				{ "localName", x.LocalPrinterName },
				{ "vpsxIppUrl", x.VpsxIppUrl }
			})).LogTrace("Retrieved local managed printers");
		}
		return mappings;
	}

	public async Task<bool> AddPrinterAsync(string ippUrl, bool makeDefault = false, bool register = true)
	{
		using IDisposable logContext = _logger.WithProperty("ippUrl", ippUrl).BeginScope();
		// The system-service events are shared by every install, so each handler passes on only
		// events whose VpsxIppUrl equals this ippUrl, ignoring case; events with a missing URL are
		// dropped.
		EventHandler<PrinterInstallStatusEvent> onInstallStatusChanged = delegate(object? source, PrinterInstallStatusEvent? e)
		{
			if (!string.IsNullOrEmpty(e?.Install?.VpsxIppUrl) && e.Install.VpsxIppUrl.Equals(ippUrl, StringComparison.OrdinalIgnoreCase))
			{
				this.InstallStatusChanged?.Invoke(this, e.Status);
			}
		};
		EventHandler<PrinterInstallLogEvent> onLogEventReceived = delegate(object? source, PrinterInstallLogEvent? e)
		{
			if (!string.IsNullOrEmpty(e?.Install?.VpsxIppUrl) && e.Install.VpsxIppUrl.Equals(ippUrl, StringComparison.OrdinalIgnoreCase))
			{
				this.InstallLogEvent?.Invoke(this, e);
			}
		};
		try
		{
			// Subscribing before the request is sent means progress raised during the install is
			// not missed; the finally block removes both handlers on every path.
			_systemServiceEvents.InstallStatusChanged += onInstallStatusChanged;
			_systemServiceEvents.LogEventReceived += onLogEventReceived;
			_logger.LogDebug("Sending printer install request to the system service");
			ManagedPrinterInstall? managedPrinterInstall = await _system.InstallPrinterAsync(new ManagedPrinterInstall
			{
				VpsxIppUrl = ippUrl,
				Requestor = Environment.UserName
			});
			bool success = managedPrinterInstall.IsSuccessful;
			if (!success)
			{
				// A failed install yields one Failed event carrying the system service's error,
				// and then false, because the default and Completed steps below need success.
				this.InstallStatusChanged?.Invoke(this, new PrinterAddStatusEvent
				{
					IppUrl = ippUrl,
					ErrorType = managedPrinterInstall.Error,
					StatusType = PrinterAddStatusType.Failed,
					Progress = 100.0
				});
			}
			// The default is set only after a successful install; if it fails, the method returns
			// false and raises no Completed event.
			if (success && makeDefault)
			{
				success = await SetAsDefaultPrinterAsync(managedPrinterInstall.Printer);
			}
			if (success)
			{
				this.InstallStatusChanged?.Invoke(this, new PrinterAddStatusEvent
				{
					IppUrl = ippUrl,
					ErrorType = PrinterAddErrorType.None,
					StatusType = PrinterAddStatusType.Completed,
					Progress = 100.0
				});
			}
			return success;
		}
		catch (Exception ex)
		{
			_logger.LogError(ex, "Printer install request failed");
			// Any exception, such as an IPC failure, is reported as RequestFailed at 100% progress
			// instead of being rethrown.
			this.InstallStatusChanged?.Invoke(this, new PrinterAddStatusEvent
			{
				IppUrl = ippUrl,
				ErrorType = PrinterAddErrorType.RequestFailed,
				StatusType = PrinterAddStatusType.Failed,
				Progress = 100.0
			});
			return false;
		}
		finally
		{
			// Unsubscribing keeps these closures over ippUrl from forwarding events from later
			// installs after this call returns.
			_systemServiceEvents.InstallStatusChanged -= onInstallStatusChanged;
			_systemServiceEvents.LogEventReceived -= onLogEventReceived;
		}
	}

	private async Task<bool> SetAsDefaultPrinterAsync(ManagedPrinter printer)
	{
		// A CUPS error here is logged and turned into false, so AddPrinterAsync reports failure
		// rather than throwing.
		try
		{
			_logger.WithProperty("localPrinterName", printer.LocalName).LogInformation("Setting printer as default");
			await _cupsInterface.SetDefaultDestinationAsync(printer.LocalName);
			return true;
		}
		catch (Exception ex)
		{
			_logger.LogError(ex, "Failed to set printer as default");
			return false;
		}
	}
}
