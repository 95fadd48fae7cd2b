/*
 * Lists the VPSX printers managed on this Windows machine and installs new ones through the system
 * service. Mappings come from PdmInfo, are filtered when the gateway is enabled and are turned
 * into LocalVpsxPrinterMapping objects. AddPrinterAsync records each install in a static,
 * case-insensitive table keyed by IPP URL. A second request for the same URL therefore awaits the
 * first one's result instead of starting another install. While an install runs, the Try methods
 * report its live status and log text. Status and log events from the system service update that
 * table and are re-raised to this class's own subscribers, and the entry is removed when the
 * install finishes.
 */
using TALMEVIO.Logging.Structured;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Printers;
using TALMEVIO.PersonalPrint.Service.Areas.User.IPC;
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.Gateway;
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.SystemService;
using TALMEVIO.PersonalPrint.Service.Models.PrinterManagement;
using TALMEVIO.VPSX.PDM;
using System.Collections.Concurrent;
using System.Runtime.Versioning;
using System.Text;
using System.Threading;

namespace TALMEVIO.PersonalPrint.Service.Services.PrinterManagement
{
    [SupportedOSPlatform( "windows" )]
    public class WindowsLocalVpsxPrinterMappingSource : ILocalVpsxPrinterMappingSource
    {
        public WindowsLocalVpsxPrinterMappingSource( ISystemServiceIpc systemService,
                                                     ISystemServiceEventSource systemServiceEvents,
                                                     IDefaultPrinterManager defaultPrinterManager,
                                                     IUserServiceGatewayInteraction gatewayInteraction,
                                                     ILogger<WindowsLocalVpsxPrinterMappingSource> logger )
        {
            _systemService = systemService;
            _systemServiceEvents = systemServiceEvents;
            _defaultPrinterManager = defaultPrinterManager;
            _gatewayInteraction = gatewayInteraction;
            _logger = logger;
        }

        /// <summary>
        /// Asynchronously retrieves a list of all locally managed VPSX printers (with PDM data)
        /// based on the local spooler configuration.
        /// </summary>
        /// <returns>The locally managed printers as a list of <see cref="LocalVpsxPrinterMapping"/> instances.</returns>
        public Task<IEnumerable<LocalVpsxPrinterMapping>> GetLocalVpsxPrinterMappingsAsync()
        {
            // Every failure, including one from constructing PdmInfo, is logged and turned into an
            // empty list, so callers never get an exception from this method.
            try
            {
                using (var info = new PdmInfo())
                {
                    var printers = info.GetManagedPrinters();
                    // The per-printer dictionaries are built only when trace logging is on, which
                    // avoids the allocation otherwise.
                    if (_logger.IsEnabled( LogLevel.Trace ))
                    {
                        _logger.WithProperty( "printers",
                                              printers.Select( x => new Dictionary<string, object>
                                              {
                                                  {"ippUrl", x.IppUrl },
                                                  {"baseName", x.BaseName },
                                                  {"printerType", x.PrinterType },
                                                  {"flags", x.Flags },
                                                  {"portName", x.PortName },
                                                  {"nonGateway", x.NonGateway },
                                                  {"vpsxDate", x.VPSXDate },
                                                  {"driverIndex", x.DriverIndex }
                                              } ) ).LogTrace("Retrieved local Managed Printers entries");
                    }

                    // With the gateway enabled, entries marked NonGateway are dropped; otherwise
                    // every entry is kept.
                    if (_gatewayInteraction.IsGatewayEnabled())
                    {
                        printers = printers.Where( x => !x.NonGateway ).ToList();
                    }

                    // The final ToList runs the projection before PdmInfo is disposed at the end
                    // of the using block. A PrinterType of 6 or 7 marks a mapping as managed. Flag
                    // bits 32 and 64 set IsDirect and IsPolicy, so Flags 96 makes both true and
                    // Flags 32 makes only IsDirect true.
                    return Task.FromResult<IEnumerable<LocalVpsxPrinterMapping>>(printers.Select( p => new LocalVpsxPrinterMapping
                    {
                        VpsxIppUrl = p.IppUrl,
                        LocalPrinterName = p.BaseName,
                        IsManaged = p.PrinterType switch
                        {
                            6    => true,
                            7    => true,
                            _    => false,
                        },
                        IsDirect = (p.Flags & 32) == 32,
                        IsPolicy = (p.Flags & 64) == 64
                    } ).ToList());
                }
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Failed to retrieve PDM managed printers");
                return Task.FromResult<IEnumerable<LocalVpsxPrinterMapping>>(Array.Empty<LocalVpsxPrinterMapping>());
            }
        }

        /// <summary>
        /// Asynchronously adds a network printer and, optionally, sets it as the default printer.
        /// </summary>
        /// <param name="ippUrl">The VPSX IPP URL of the printer to add.</param>
        /// <param name="makeDefault"><c>true</c> to make it the default printer; otherwise <c>false</c>.</param>
        /// <param name="register"><c>true</c> to register the printer with VPSX; otherwise <c>false</c>.</param>
        /// <returns><c>true</c> if the printer was successfully added; otherwise, <c>false</c>.</returns>
        public async Task<bool> AddPrinterAsync( string ippUrl, bool makeDefault = false , bool register = true)
        {
            // Interlocked gives each call a unique id across all instances and threads, because
            // the counter is static.
            var id = Interlocked.Increment( ref _installId );
            using var logScope = _logger.WithProperty("ippUrl", ippUrl).WithProperty("installId", id).BeginScope();
            // GetOrAdd returns the existing entry when the URL already has an install in progress,
            // and the object built here is then discarded. Because the table ignores case, URLs
            // that differ only in case share one entry.
            var install = CurrentInstalls.GetOrAdd( ippUrl, new AwaitablePrinterInstall( ippUrl, id ) );

            try
            {
                // Handlers are attached per call so that status and log events update the table
                // while this install runs; the finally block detaches them.
                _systemServiceEvents.InstallStatusChanged += OnInstallStatusChanged;
                _systemServiceEvents.LogEventReceived += OnInstallLogEvent;

                // A differing id means another call owns the install. For example, call 1 stores
                // an entry with id 1, and a concurrent call gets id 2 but receives entry 1, so it
                // waits for call 1's result instead of installing again.
                if ( id != install.InstallId)
                {
                    _logger.WithProperty( "existingInstallId", install.InstallId )
                        .LogTrace( "Detected an existing, ongoing printer install" );
                    var installOk = await install.WaitForResult().ConfigureAwait(false);
                    return installOk;
                }

                var result = await _systemService.InstallPrinterAsync( new ManagedPrinterInstall
                {
                    VpsxIppUrl = ippUrl,
                    DoNotRegister = !register,
                    MakeSystemDefault = makeDefault,
                    Requestor = PrinterInstallHelper.GetUsername(),
                    RequestorPrimaryGroup = PrinterInstallHelper.GetUserPrimaryGroup(),
                    RequestorUpn = PrinterInstallHelper.GetUserPrincipalName()
                } );

                // The default is set separately for the current user, and only after a successful
                // install. The mappings are read again to find the local name for the returned
                // URL.
                if (result.IsSuccessful && makeDefault)
                {
                    // The URL match ignores case, and a null URL in the result matches nothing,
                    // which leads to the error branch below.
                    var managedPrinter = (await GetLocalVpsxPrinterMappingsAsync()).FirstOrDefault(p=>result.VpsxIppUrl?.Equals(p.VpsxIppUrl, StringComparison.OrdinalIgnoreCase) ?? false);
                    if (managedPrinter != null && await _defaultPrinterManager.SetDefaultPrinterAsync(managedPrinter.LocalPrinterName))
                    {
                        _logger.WithProperty( "localName", managedPrinter.LocalPrinterName ).LogInformation( "Printer successfully set as default for current user" );
                    }
                    else
                    {
                        _logger.WithProperty("localName", managedPrinter?.LocalPrinterName).LogError("Failed to set printer as default for current user");
                    }
                }

                _logger.WithProperty( "result", result.IsSuccessful ).LogDebug( "Printer install completed" );
                var state = new PrinterAddStatusEvent
                {
                    IppUrl = ippUrl,
                    Progress = 100,
                    StatusType = result.IsSuccessful ? PrinterAddStatusType.InstallationComplete : PrinterAddStatusType.InstallationFailed,
                    ErrorType = result.Error
                };
                // A final status with progress 100 goes through the same handler as the system
                // service events. Both LatestStatus and the InstallStatusChanged subscribers
                // therefore see the completion or failure.
                OnInstallStatusChanged(this, new PrinterInstallStatusEvent
                {
                    Install = result,
                    Status = state
                });
                // Completing the entry releases any duplicate callers waiting in WaitForResult,
                // and they receive the same outcome.
                install.SetResult( result.IsSuccessful );
                return result.IsSuccessful;
            }
            catch (Exception ex)
            {
                _logger.LogError( ex, "Failed to add managed printer" );
                // A failure also completes the entry, so waiting callers get false instead of
                // waiting forever.
                install.SetResult(false);
                return false;
            }
            finally
            {
                // Removing the entry ends status and log reporting for this URL, and later TryGet
                // calls return false.
                CurrentInstalls.TryRemove( ippUrl, out _ );
                _systemServiceEvents.InstallStatusChanged -= OnInstallStatusChanged;
                _systemServiceEvents.LogEventReceived -= OnInstallLogEvent;
            }
        }

        /// <summary>
        /// Returns the last stored status only while an install for the URL is in the table.
        /// </summary>
        public bool TryGetCurrentAddStatus( string ippUrl, out PrinterAddStatusEvent e )
        {
            if (CurrentInstalls.TryGetValue(ippUrl, out var install))
            {
                e = install.LatestStatus;
                return true;
            }
            e = default;
            return false;
        }

        /// <summary>
        /// Returns the log text gathered so far and the highest line number appended. When no
        /// install is in progress, it returns an empty string and zero.
        /// </summary>
        public bool TryGetCurrentLog( string ippUrl, out string log, out int lineNumber)
        {
            if (CurrentInstalls.TryGetValue(ippUrl, out var install))
            {
                log = install.Log.ToString();
                lineNumber = install.LogLineNumber;
                return true;
            }
            log = string.Empty;
            lineNumber = 0;
            return false;
        }

        private void OnInstallStatusChanged( object source, PrinterInstallStatusEvent e )
        {
            if (e?.Status is null) return;
            // Statuses of type None are not stored, but they are still passed on to subscribers.
            if (e.Status.StatusType != PrinterAddStatusType.None && CurrentInstalls.TryGetValue( e.Status.IppUrl, out var install ))
            {
                install.LatestStatus = e.Status;
            }

            InstallStatusChanged?.Invoke( this, e.Status );
        }

        private void OnInstallLogEvent( object source, PrinterInstallLogEvent e )
        {
            if (CurrentInstalls.TryGetValue( e.Install.VpsxIppUrl, out var install) && e.Entry.LineNumber > install.LogLineNumber )
            {
                install.Log.AppendLine( e.Entry.Text );
                install.LogLineNumber = e.Entry.LineNumber;
            }

            InstallLogEvent?.Invoke( this, e );
        }

        /// <summary>
        /// Allows the caller to inspect the live status of the user service's printer
        /// install operations.
        /// </summary>
        private static readonly ConcurrentDictionary<string, AwaitablePrinterInstall> CurrentInstalls = new( StringComparer.OrdinalIgnoreCase );

        /// <summary>
        /// Represents an awaitable instance of a printer install operation.
        /// </summary>
        private sealed class AwaitablePrinterInstall
        {
            /// <summary>
            /// A new entry starts in the AddingPrinter state with progress 0 and no error, so
            /// status queries have a value before any event arrives.
            /// </summary>
            public AwaitablePrinterInstall(string ippUrl, int installId)
            {
                LatestStatus = new PrinterAddStatusEvent
                {
                    IppUrl = ippUrl,
                    StatusType = PrinterAddStatusType.AddingPrinter,
                    Progress = 0,
                    ErrorType = PrinterAddErrorType.None
                };
                InstallId = installId;
            }

            public PrinterAddStatusEvent LatestStatus { get; set; }

            public StringBuilder Log { get; } = new StringBuilder();
            public int LogLineNumber { get; set; }

            /// <summary>
            /// Gets the id assigned to this object.
            /// </summary>
            public int InstallId { get; }

            /// <summary>
            /// TrySetResult ignores later calls, so only the first result stays.
            /// </summary>
            public void SetResult( bool ok )
            {
                _tcs.TrySetResult( ok );
            }

            public async Task<bool> WaitForResult()
            {
                var ok = await _tcs.Task;
                return ok;
            }

            private readonly TaskCompletionSource<bool> _tcs = new TaskCompletionSource<bool>();
        }

        /// <summary>
        /// Raised when the status of an install operation has changed.
        /// </summary>
        public event EventHandler<PrinterAddStatusEvent> InstallStatusChanged;

        /// <summary>
        /// Raised when a new line of text is available for display from the printer install.
        /// </summary>
        public event EventHandler<PrinterInstallLogEvent> InstallLogEvent;

        private readonly IDefaultPrinterManager _defaultPrinterManager;
        private readonly IUserServiceGatewayInteraction _gatewayInteraction;

        private readonly ILogger<WindowsLocalVpsxPrinterMappingSource> _logger;

        private readonly ISystemServiceIpc _systemService;
        private readonly ISystemServiceEventSource _systemServiceEvents;
        /// <summary>
        /// The counter is shared by all instances so that ids stay unique alongside the static
        /// CurrentInstalls table.
        /// </summary>
        private static int _installId;
    }
}
