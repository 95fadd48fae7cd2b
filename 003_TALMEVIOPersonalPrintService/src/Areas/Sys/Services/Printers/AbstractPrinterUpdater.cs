using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Gateway;
using TALMEVIO.PersonalPrint.Service.Configuration;
using TALMEVIO.PersonalPrint.Service.Models.Print;
using TALMEVIO.PersonalPrint.Service.Services.Print;
using TALMEVIO.Logging.Structured;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Printers
{
    /// <summary>
    /// Base implementation of <see cref="IPrinterUpdater"/>
    /// </summary>
    public abstract class AbstractPrinterUpdater : IPrinterUpdater
    {
        /// <summary>
        /// Attempt a printer update result
        /// </summary>
        protected enum PrinterUpdateResult
        {
            /// <summary>
            /// Update was successfully completed
            /// or no change was necessary
            /// </summary>
            Success,
            /// <summary>
            /// Update failed
            /// </summary>
            Failed,
            /// <summary>
            /// Update was not made / declined
            /// </summary>
            Skipped
        }

        /// <summary>
        /// Printer repository
        /// </summary>
        private readonly IPrinterRepository _printerRepository;

        /// <summary>
        /// Logger
        /// </summary>
        protected readonly ILogger Logger;

        /// <summary>
        /// Gateway interaction
        /// </summary>
        protected readonly ISystemServiceGatewayInteraction GatewayInteraction;

        /// <summary>
        /// Local printer provider
        /// </summary>
        private readonly ILocalPrinterSource _localPrinterSource;

        /// <summary>
        /// Service configuration
        /// </summary>
        protected readonly SystemServiceConfig _sysConfig;

        /// <inheritdoc />
        protected AbstractPrinterUpdater(
            IPrinterRepository printerRepository,
            ILogger logger,
            ILocalPrinterSource localPrinterSource,
            ISystemServiceGatewayInteraction gatewayInteraction,
            IOptions<SystemServiceConfig> sysConfig)
        {
            Logger = logger;
            GatewayInteraction = gatewayInteraction;
            _printerRepository = printerRepository;
            _localPrinterSource = localPrinterSource;
            // A null options value falls back to a default config, so GetIppUri later never runs
            // against a null field.
            _sysConfig = sysConfig.Value ?? new SystemServiceConfig();
        }

        /// <summary>
        /// Update a printer/driver definition
        /// </summary>
        /// <param name="p">Managed printer definition</param>
        /// <param name="force">Install if missing</param>
        /// <param name="cancellationToken"><see cref="CancellationToken"/></param>
        /// <returns><see cref="PrinterUpdateResult"/></returns>
        protected abstract Task<PrinterUpdateResult> UpdatePrinterAsync(ManagedPrinter p, bool force, CancellationToken cancellationToken);

        /// <inheritdoc />
        public virtual async Task UpdatePrintersAsync(SystemUpdateContext context, CancellationToken cancellationToken)
        {
            // Stays null when the repository call throws; the check below treats that the same as
            // cancellation and stops the whole pass.
            List<ManagedPrinter>? printers = null;
            try
            {
                printers = (await _printerRepository.GetAllAsync()).ToList();
            }
            catch (Exception e)
            {
                Logger.LogError(e, "Failed to retrieve list of printers for automatic printer/driver update.");
            }
            
            if (printers == null || cancellationToken.IsCancellationRequested)
            {
                return;
            }

            List<string>? localPrinters;
            try
            {
                // Local printers are matched by full name; any failure here aborts the pass,
                // because an empty list would make every managed printer look deleted.
                localPrinters = _localPrinterSource.GetLocalPrintersOrThrow().Select(lp => lp.FullName).ToList();
            }
            catch (Exception e)
            {
                Logger.LogWarning(e, "Failed to retrieve locally defined printers for printer deletion detection");
                return;
            }

            // Printers missing locally are deleted first, so only the survivors get a URL check
            // and an update.
            var remainingPrinters = await SyncManagedPrintersAsync(context, printers, localPrinters,
                useLocalName: true, cancellationToken);
            
            foreach (var p in remainingPrinters)
            {
                // Printer update process will re-download driver files if missing,
                // so don't need to worry about outdated files being present.
                //
                // Also, if printer definition already exists when update is called, then
                // the repository will retain any existing values i.e. existing types will remain unchanged.

                {
                    try
                    {
                        // First check for printer URL change
                        var updated = await CheckForUrlChangeAsync(p);
                        Logger.LogTrace("Attempting automatic printer/driver update");
                        // force is true, so a printer missing locally is reinstalled rather than
                        // skipped.
                        switch (await UpdatePrinterAsync(updated, true, cancellationToken))
                        {
                            case PrinterUpdateResult.Success:
                                context.PrintersUpdated.Add(updated.Id.ToString());
                                Logger.LogTrace("Printer automatic update successful");
                                break;

                            case PrinterUpdateResult.Failed:
                                context.PrintersFailed.Add(updated.Id.ToString());
                                Logger.LogWarning("Printer automatic update failed");
                                break;

                            case PrinterUpdateResult.Skipped:
                                context.PrintersSkipped.Add(updated.Id.ToString());
                                Logger.LogTrace("Printer automatic update skipped");
                                break;

                            // Unknown enum values throw here and are caught below, so they are
                            // only logged and never recorded in the context.
                            default:
                                throw new ArgumentException("Invalid printer update result");
                        }
                    }
                    catch (Exception e)
                    {
                        // A failure for one printer is logged and the loop moves on to the next
                        // printer; the printer is not added to PrintersFailed.
                        Logger.LogError(e, "Printer automatic update failed");
                    }
                }
            }
        }

        /// <summary>
        /// Sync managed printer definitions given the currently installed printers
        /// </summary>
        /// <param name="context"><see cref="SystemUpdateContext"/> to which to report status information</param>
        /// <param name="managedPrinters">Managed printers to check</param>
        /// <param name="existingPrinters">Local printers to check against</param>
        /// <param name="useLocalName">
        /// <para>
        ///     <see langword="true" /> if <paramref name="existingPrinters" /> lists printer names,
        ///     <see langword="false" /> if they are URIs, in which case <paramref name="managedPrinters"/> <see cref="ManagedPrinter.VpsxIppUrl"/>
        ///     is checked
        /// </para>
        /// </param>
        /// <param name="cancellationToken"><see cref="CancellationToken"/></param>
        /// <returns>An enumerable containing any managed printers not removed</returns>
        protected virtual async Task<IEnumerable<ManagedPrinter>> SyncManagedPrintersAsync(
            SystemUpdateContext context, IEnumerable<ManagedPrinter> managedPrinters, IEnumerable<string>? existingPrinters,
            bool useLocalName, CancellationToken cancellationToken)
        {
            var remaining = new List<ManagedPrinter>();
            // Null existing printers give an empty set, which marks every managed printer as
            // deleted. Matching ignores case, so "Office" and "OFFICE" are the same printer.
            var existingPrinterSet = existingPrinters?.ToHashSet(StringComparer.OrdinalIgnoreCase) ?? new HashSet<string>();
            foreach (var p in managedPrinters)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    // On cancellation only the printers already checked are returned; the rest are
                    // neither deleted nor updated.
                    return remaining;
                }

                using var scope = Logger
                    .WithProperty("ippUrl", p.VpsxIppUrl)
                    .WithProperty("localPrinterName", p.LocalName)
                    .WithProperty("localPortName", p.LocalPortName)
                    .BeginScope();
                
                // Detect printers that were deleted locally
                if (existingPrinterSet.Contains(useLocalName ? p.LocalName : p.VpsxIppUrl))
                {
                    remaining.Add(p);
                    continue;
                }

                Logger.LogInformation("Detected deleted printer");
                
                try
                {
                    // Printer is no longer defined locally, delete
                    await _printerRepository.DeleteAsync(p, false);
                    Logger.LogDebug("Managed printer definition deleted");
                    
                    context.PrintersDeleted.Add(p.Id.ToString());
                }
                catch (Exception e)
                {
                    Logger.LogWarning(e, "Failed to delete managed printer definition");
                }
            }

            return remaining;
        }
        
        /// <summary>
        /// Check if this printer's URL has been updated and migrate if needed
        /// </summary>
        /// <param name="p"><see cref="ManagedPrinter"/> definition to check</param>
        /// <returns>Updated <see cref="ManagedPrinter"/> definition</returns>
        protected virtual async Task<ManagedPrinter> ProcessPrinterUrlChangeAsync(ManagedPrinter p, Uri expectedUri)
        {
            Logger
                .WithProperty("oldUri", p.VpsxIppUrl)
                .WithProperty("newUri", expectedUri)
                .LogInformation("Processing printer URL change");

            // The new definition is saved before the old one is deleted, so a failed delete leaves
            // both rather than neither; any exception goes to the caller.
            var updated = p.Clone(expectedUri);
                        
            updated = await _printerRepository.AddOrUpdateAsync(updated);
            await _printerRepository.DeleteAsync(p, false);

            return updated;
        }

        private async Task<ManagedPrinter> CheckForUrlChangeAsync(ManagedPrinter p)
        {
            var expectedUri = GatewayInteraction.GetGatewayPrinterUri(p.VpsxPrinterName);
            // A null URI means the server could not be reached, so the printer keeps its current
            // URL.
            if (expectedUri == null)
            {
                // Server comm failure
                return p;
            }

            // Comparison ignores case, so a change in letter case alone does not trigger a
            // migration.
            if (p.VpsxIppUrl.Equals(expectedUri.ToString(), StringComparison.OrdinalIgnoreCase))
            {
                // No change
                return p;
            }
            
            return await ProcessPrinterUrlChangeAsync(p, expectedUri);
        }

        /// <inheritdoc />
        public async Task UpdateIfPortsChangedAsync(CancellationToken cancellationToken)
        {
            Logger.LogTrace("Checking for IPP port change");
            
            List<ManagedPrinter>? printers = null;
            try
            {
                printers = (await _printerRepository.GetAllAsync()).ToList();
            }
            catch (Exception e)
            {
                Logger.LogError(e, "Failed to retrieve list of printers for IPP port change detection");
            }
            
            // An empty list and a failed load both end the check with no further work.
            if (printers == null || printers.Count == 0)
            {
                Logger.LogTrace("No printers found for IPP port change detection");
                return;
            }

            foreach (var printer in printers)
            {
                if (cancellationToken.IsCancellationRequested)
                {
                    return;
                }

                using var scope = Logger
                    .WithProperty("printer", printer.Id.ToString())
                    .WithProperty("ippUrl", printer.VpsxIppUrl)
                    .WithProperty("localPrinterName", printer.LocalName)
                    .WithProperty("localPortName", printer.LocalPortName)
                    .BeginScope();

                // Only ports written as absolute URIs take part; plain local port names are
                // skipped.
                if (!Uri.TryCreate(printer.LocalPortName, UriKind.Absolute, out var localPortUri))
                {
                    Logger.LogTrace("Skipping printer with non-IPP port");
                    continue;
                }

                try
                {
                    var expectedUri = new Uri(_sysConfig.GetIppUri(printer.Id));
                    // An update is triggered only when the port differs while host and path match,
                    // e.g. host:631/x becoming host:8631/x. A host or path change is not handled
                    // here. The update result is ignored.
                    if (localPortUri.Port != expectedUri.Port &&
                        localPortUri.Host.Equals(expectedUri.Host) &&
                        localPortUri.AbsolutePath.Equals(expectedUri.AbsolutePath))
                    {
                        // Triggering update for fresh driver install / printer installation will update the printer
                        // to use the correct URL.
                        Logger
                            .WithProperty("oldPort", localPortUri.Port)
                            .WithProperty("newPort", expectedUri.Port)
                            .LogDebug("Detected port change for printer");
                        
                        await UpdatePrinterAsync(printer, true, cancellationToken);
                    }
                    else
                    {
                        Logger.LogTrace("No port change detected for printer");
                    }
                }
                catch (Exception e)
                {
                    Logger.LogError(e, "Failed to check for port change for printer");
                }
            }
        }
    }
}
