/*
 * Builds the list of VPSX-backed printers installed on this machine by joining managed printer
 * mappings with locally installed printers by full name, and marking the one that matches the
 * current default printer. The mappings, the local printers and the default printer name are
 * fetched at the same time, and the results are read only after all three complete. Each usable
 * mapping becomes a LocalVpsxPrinter keyed by the last path segment of its IPP URL. When two
 * mappings share that segment, the gateway setting decides, by URL scheme, which one is kept.
 */
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.Gateway;
using TALMEVIO.PersonalPrint.Service.Models.Print;
using TALMEVIO.PersonalPrint.Service.Models.PrinterManagement;
using TALMEVIO.PersonalPrint.Service.Models.VPSX;
using TALMEVIO.PersonalPrint.Service.Services.Print;
using TALMEVIO.PersonalPrint.Service.Services.PrinterManagement;
using TALMEVIO.Logging.Structured;

namespace TALMEVIO.PersonalPrint.Service.Services.VPSX
{
    /// <summary>
    /// Sources all <see cref="LocalVpsxPrinter"/> instances for this Windows machine.
    /// </summary>
    public class LocalVpsxPrinterSource : ILocalVpsxPrinterSource
    {
        private readonly ILocalVpsxPrinterMappingSource _localVpsxPrinterMappingSource;
        private readonly ILocalPrinterSource _localPrinterSource;
        private readonly IDefaultPrinterManager _defaultPrinterManager;
        private readonly IUserServiceGatewayInteraction _userServiceGatewayInteraction;

        private readonly ILogger<LocalVpsxPrinterSource> _logger;

        /// <summary>
        /// Initializes a new instance of the <see cref="LocalVpsxPrinterSource"/> class.
        /// </summary>
        /// <param name="localVpsxPrinterMappingSource">Implementation of <see cref="ILocalVpsxPrinterMappingSource"/>.</param>
        /// <param name="localPrinterSource">Implementation of <see cref="ILocalPrinterSource"/>.</param>
        /// <param name="defaultPrinterManager">Implementation of <see cref="IDefaultPrinterManager"/>.</param>
        /// <param name="userServiceGatewayInteraction">Implementation of <see cref="IUserServiceGatewayInteraction"/>.</param>
        /// <param name="logger">Instance of <see cref="ILogger{LocalVpsxPrinterSource}"/>.</param>
        public LocalVpsxPrinterSource(ILocalVpsxPrinterMappingSource localVpsxPrinterMappingSource, ILocalPrinterSource localPrinterSource, IDefaultPrinterManager defaultPrinterManager, IUserServiceGatewayInteraction userServiceGatewayInteraction, ILogger<LocalVpsxPrinterSource> logger)
        {
            _localVpsxPrinterMappingSource = localVpsxPrinterMappingSource;
            _localPrinterSource = localPrinterSource;
            _defaultPrinterManager = defaultPrinterManager;
            _userServiceGatewayInteraction = userServiceGatewayInteraction;
            _logger = logger;
        }

        /// <inheritdoc/>
        public async Task<IEnumerable<LocalVpsxPrinter>> GetLocalVpsxPrintersAsync()
        {
            // The three lookups are started before any is awaited so they run at the same time;
            // the single WhenAll below means the .Result reads that follow never block.
            Task<IEnumerable<LocalVpsxPrinterMapping>> managedTask = _localVpsxPrinterMappingSource.GetLocalVpsxPrinterMappingsAsync();
            Task<IEnumerable<LocalPrinter>> localPrintersTask = _localPrinterSource.GetLocalPrintersAsync();
            Task<string?> defaultPrinterTask = _defaultPrinterManager.GetDefaultPrinterAsync();

            await Task.WhenAll(managedTask, localPrintersTask, defaultPrinterTask);

            // Local printers are looked up by FullName with the default case-sensitive comparer,
            // so a mapping's LocalPrinterName must match exactly; two local printers with the same
            // FullName make ToDictionary throw, and the whole call fails.
            Dictionary<string, LocalPrinter> localPrintersDict = localPrintersTask.Result.ToDictionary(p => p.FullName);
            string? defaultPrinter = defaultPrinterTask.Result;

            List<LocalVpsxPrinter> vpsxPrinters = [];
            // Read once per call; it decides which of two same-named mappings survives below.
            bool gatewayEnabled = _userServiceGatewayInteraction.IsGatewayEnabled();

            foreach (LocalVpsxPrinterMapping localVpsxPrinterMapping in managedTask.Result)
            {
                // A mapping needs both a local printer name and an IPP URL, since the first is the
                // join key and the second supplies the printer name and id.
                if (localVpsxPrinterMapping.LocalPrinterName == null || localVpsxPrinterMapping.VpsxIppUrl == null)
                {
                    _logger.LogTrace("Skipping managed printer with no local printer name or VPSX IPP URL");
                    continue;
                }

                if (localPrintersDict.TryGetValue(localVpsxPrinterMapping.LocalPrinterName, out LocalPrinter? localPrinter))
                {
                    string printerName = localVpsxPrinterMapping.VpsxIppUrl;
                    int controlIndex = printerName.LastIndexOf('/');

                    if (controlIndex != -1)
                    {
                        printerName = printerName.Substring(controlIndex + 1);
                    }

                    bool add = true;
                    // Duplicates are found by the derived printer name, not by the full URL, so
                    // the same name reached over http and https counts as one printer.
                    LocalVpsxPrinter? existing = vpsxPrinters.Find(p => p.VpsxPrinter.Printer == printerName);
                    if (existing != null)
                    {
                        if (gatewayEnabled && new Uri(existing.LocalVpsxPrinterMapping.VpsxIppUrl).Scheme == "http" ||
                            !gatewayEnabled && new Uri(existing.LocalVpsxPrinterMapping.VpsxIppUrl).Scheme == "https")
                        {
                            // The replaced entry is removed and the current one is appended below,
                            // so that printer moves to the end of the result.
                            vpsxPrinters.Remove(existing);
                        }
                        else
                        {
                            _logger
                                .WithProperty("printerName", printerName)
                                .WithProperty("localPrinterName", localVpsxPrinterMapping.LocalPrinterName)
                                .WithProperty("vpsxIppUrl", localVpsxPrinterMapping.VpsxIppUrl)
                                .WithProperty("duplicateIppUrl", existing.LocalVpsxPrinterMapping.VpsxIppUrl)
                                .WithProperty("duplicateLocalPrinterName", existing.LocalVpsxPrinterMapping.LocalPrinterName)
                                .LogTrace("Skipping duplicate printer with unexpected VPSX IPP URL scheme");

                            add = false;
                        }
                    }

                    if (add)
                    {
                        // Status starts as Unknown because no VPSX query is made here. IsDefault
                        // compares names case-insensitively and is false when no default printer
                        // was returned.
                        vpsxPrinters.Add(new LocalVpsxPrinter
                        {
                            LocalVpsxPrinterMapping = localVpsxPrinterMapping,
                            LocalPrinter = localPrinter,
                            VpsxPrinter = new VpsxPrinter
                            {
                                Printer = printerName,
                                IppUrl = localVpsxPrinterMapping.VpsxIppUrl,
                                Id = VpsxPrinter.EncodeIppUrlToId(localVpsxPrinterMapping.VpsxIppUrl),
                                Status = TALMEVIO.VPSX.VpsxPrinterStatus.Unknown
                            },
                            IsDefault = localPrinter.FullName.Equals(defaultPrinter, StringComparison.OrdinalIgnoreCase)
                        });
                    }
                }
                else
                {
                    // A mapping whose local printer isn't installed is left out of the result and
                    // only traced.
                    _logger
                        .WithProperty("localPrinterName", localVpsxPrinterMapping.LocalPrinterName)
                        .WithProperty("vpsxIppUrl", localVpsxPrinterMapping.VpsxIppUrl)
                        .LogTrace("No matching local printer object found for managed printer");
                }
            }

            // The order follows the mapping order, except that entries which replaced a duplicate
            // come later.
            return vpsxPrinters;
        }
    }
}
