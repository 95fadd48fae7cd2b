/*
 * Polls the Windows registry every 30 seconds for the default printer and raises
 * DefaultPrinterChanged when it differs from the last known name. Start launches one background
 * loop per cancellation token. Stop only pauses that loop and clears the baseline, so the first
 * poll after resuming takes a fresh baseline from IDefaultPrinterManager before comparing. Changes
 * announced by IDefaultPrinterManager overwrite the stored name, so a later poll that sees that
 * same name raises nothing. Dispose only removes that subscription.
 */
using TALMEVIO.PersonalPrint.Service.Models.PrinterManagement;
using TALMEVIO.PersonalPrint.Service.Services.PrinterManagement;
using TALMEVIO.PersonalPrint.Service.Services.Print.Windows;
using Microsoft.Extensions.Logging;
using System;
using System.Threading;
using System.Threading.Tasks;

#pragma warning disable CA1416 // Validate platform compatibility

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.VSPA
{
    /// <summary>
    /// When the default printer is changed from an external source, this class can be used to get the changed device name.
    /// </summary>
    [System.Runtime.Versioning.SupportedOSPlatform("windows")]
    public sealed class WindowsDefaultPrinterMonitor : IDisposable
    {
        /// <summary>
        /// _running pauses and resumes polling, while _started guarantees only one polling loop is
        /// created until its token is cancelled.
        /// </summary>
        private bool _running = false;
        private bool _started = false;
        /// <summary>
        /// This is the token of the loop last launched. Start checks it to decide whether a new
        /// loop is needed.
        /// </summary>
        private CancellationToken _loopToken;
        /// <summary>
        /// While this is true, the next active poll reads a baseline from the manager before
        /// comparing with the registry.
        /// </summary>
        private bool _firstRun = true;
        /// <summary>
        /// This is the last known default printer name. It is null after Stop until the next
        /// baseline is read.
        /// </summary>
        private string? _defaultDevice;

        private readonly IDefaultPrinterManager _defaultPrinterManager;
        private readonly ILogger<WindowsDefaultPrinterMonitor> _logger;

        public event EventHandler<string> DefaultPrinterChanged;

        public WindowsDefaultPrinterMonitor(IDefaultPrinterManager defaultPrinterManager, ILogger<WindowsDefaultPrinterMonitor> logger)
        {
            _defaultPrinterManager = defaultPrinterManager;
            _logger = logger;

            // The manager's event keeps _defaultDevice in step with changes made through the
            // manager.
            _defaultPrinterManager.DefaultPrinterChanged += DefaultPrinterManager_DefaultPrinterChanged;
        }

        /// <summary>
        /// Calling this again after Stop only resumes the existing loop. The cancellation token
        /// passed later is ignored unless the earlier one was cancelled.
        /// </summary>
        public void Start(CancellationToken cancellationToken)
        {
            _running = true;
            
            if (!_started || _loopToken.IsCancellationRequested)
            {
                _loopToken = cancellationToken;
                //Fire and forget
                _ = Task.Run(async () => await StartMonitoringAsync(cancellationToken), cancellationToken);
                _started = true;
            }
        }

        public void Stop()
        {
            _running = false;
            // Clearing the baseline makes a change made while paused become the new baseline on
            // resume, rather than being raised as a change.
            _firstRun = true;
            _defaultDevice = null;
        }

        private async Task StartMonitoringAsync(CancellationToken cancellationToken)
        {
            while(!cancellationToken.IsCancellationRequested)
            {
                // The wait comes first, so the first check happens 30 seconds after Start.
                // Cancellation during the wait throws out of the loop and ends the task.
                await Task.Delay(TimeSpan.FromSeconds(30), cancellationToken);

                if (_running)
                {
                    if(_firstRun)
                    {
                        try
                        {
                            _defaultDevice = await _defaultPrinterManager.GetDefaultPrinterAsync();
                            _firstRun = false;
                        }
                        catch (Exception e)
                        {
                            _logger.LogError(e, "Failed to read default device");
                            // The comparison is skipped, and _firstRun stays true, so the baseline
                            // read is retried on the next cycle.
                            continue;
                        }
                    }

                    var currentDefaultDevice = String.Empty;

                    try
                    {
                        _logger.LogTrace("Checking for change to default device");
                        currentDefaultDevice = WindowsDefaultPrinter.GetFromRegistry();
                    }
                    catch (OperationCanceledException) { }
                    catch (Exception e)
                    {
                        _logger.LogError(e, "Failed to check registry for default device");
                    }

                    // An empty value, whether from a failed or cancelled read or from an empty
                    // registry entry, is logged and leaves the baseline untouched.
                    if (String.IsNullOrEmpty(currentDefaultDevice))
                    {
                        _logger.LogError("Failed to check registry for default device");
                    }
                    else if (currentDefaultDevice != _defaultDevice)
                    {
                        // The comparison is ordinal and case-sensitive. With baseline "A" and
                        // registry "B", the event fires once with "B", and the following polls
                        // stay quiet while the registry still reads "B".
                        _defaultDevice = currentDefaultDevice;
                        DefaultPrinterChanged?.Invoke(this, _defaultDevice);
                    }
                }
            }
        }

        /// <summary>
        /// The name set through the manager becomes the baseline without raising
        /// DefaultPrinterChanged.
        /// </summary>
        private void DefaultPrinterManager_DefaultPrinterChanged(object sender, DefaultPrinterChangedEvent e)
        {
            _defaultDevice = e.LocalPrinterName;
        }
        
        public void Dispose()
        {
            _defaultPrinterManager.DefaultPrinterChanged -= DefaultPrinterManager_DefaultPrinterChanged;
        }
    }
}
