/*
 * Chooses the print submitter for a job in two steps: GetProtocolAsync picks a protocol, then
 * GetPrintSubmitterAsync returns the first injected submitter whose Protocol equals it. The
 * protocol is tried in a fixed order: the gateway DSR path, then a direct protocol from the
 * printer's comm type, then a VPSX protocol from the VPSX comm type, and finally the configured
 * default. Each option is read through CurrentValue on every call, so configuration changes apply
 * to the next job. A failed capability check throws CapabilitiesUnknownException instead of
 * falling back to another protocol.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TALMEVIO.Logging.Structured;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Gateway;
using TALMEVIO.PersonalPrint.Service.Configuration;
using TALMEVIO.PersonalPrint.Service.Configuration.Auth;
using TALMEVIO.PersonalPrint.Service.Configuration.Printing;
using TALMEVIO.PersonalPrint.Service.Services.Capabilities;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using PrintProtocol = TALMEVIO.PersonalPrint.Service.Models.Print.PrintProtocol;
using ManagedJob = TALMEVIO.PersonalPrint.Service.Models.Print.ManagedJob;

namespace TALMEVIO.PersonalPrint.Service.Services.Print.Submitters
{
    /// <summary>
    /// Finds an appropriate print submitter for a specified print job.
    /// </summary>
    internal class PrintSubmitterLocator : IPrintSubmitterLocator
    {
        /// <summary>
        /// Scanned in enumeration order, so if two submitters report the same protocol, only the
        /// first is ever returned.
        /// </summary>
        private readonly IEnumerable<IPrintSubmitter> _submitters;
        /// <summary>
        /// Read with null-conditional access or replaced by a new PrintingConfiguration when
        /// CurrentValue is null, so a missing section yields that type's defaults.
        /// </summary>
        private readonly IOptionsMonitor<PrintingConfiguration> _config;
        private readonly ILogger<PrintSubmitterLocator> _logger;
        /// <summary>
        /// Consulted only in the first condition of the gateway DSR branch in GetProtocolAsync.
        /// </summary>
        private readonly IOptionsMonitor<LoginConfiguration> _loginConfig;
        private readonly IOptionsMonitor<GatewayNotificationsConfiguration> _notificationsConfig;
        /// <summary>
        /// Queried only through IsGatewayDsrSupported, and only after every cheaper gateway DSR
        /// condition has passed.
        /// </summary>
        private readonly IPrintServerCapabilities _capabilities;

        /// <summary>
        /// Initializes a new PrintSubmitterLocator instance
        /// </summary>
        /// <param name="submitters"><see cref="IPrintSubmitter"/> implementations</param>
        /// <param name="config">Printing configuration snapshot accessor</param>
        /// <param name="logger">Logger implementation</param>
        /// <param name="loginConfig">Login configuration snapshot accessor</param>
        /// <param name="notificationsConfig">Gateway notifications configuration snapshot accessor</param>
        /// <param name="capabilities">Print server capabilities service</param>
        public PrintSubmitterLocator(
            IEnumerable<IPrintSubmitter> submitters,
            IOptionsMonitor<PrintingConfiguration> config,
            ILogger<PrintSubmitterLocator> logger,
            IOptionsMonitor<LoginConfiguration> loginConfig,
            IOptionsMonitor<GatewayNotificationsConfiguration> notificationsConfig,
            IPrintServerCapabilities capabilities)
        {
            _submitters = submitters;
            _config = config;
            _logger = logger;
            _loginConfig = loginConfig;
            _notificationsConfig = notificationsConfig;
            _capabilities = capabilities;
        }

        /// <summary>
        /// Asynchronously locates an <see cref="IPrintSubmitter"/> implementation capable of submitting a specified print
        /// job using the protocol determined for it
        /// </summary>
        /// <param name="job"><see cref="ManagedJob"/></param>
        /// <returns><see cref="IPrintSubmitter"/></returns>
        public async Task<IPrintSubmitter> GetPrintSubmitterAsync(ManagedJob job)
        {
            _logger.LogDebug("Determining print submitter for job");

            // Any exception from protocol selection, including CapabilitiesUnknownException,
            // propagates before the scan starts.
            var protocol = await GetProtocolAsync(job);

            foreach (var submitter in _submitters)
            {
                if (protocol == submitter.Protocol)
                {
                    return submitter;
                }
            }

            // Reached when no submitter reports the chosen protocol, for example a protocol whose
            // submitter was never registered.
            throw new InvalidOperationException($"{protocol} protocol is not supported");
        }

        /// <summary>
        /// Gets the print protocol appropriate for producing a print job according to the job properties.
        /// </summary>
        /// <param name="job">PrintJob to print</param>
        /// <returns>PrintProtocol type</returns>
        public async Task<PrintProtocol> GetProtocolAsync(ManagedJob job)
        {
            // The && chain short-circuits, so the capability lookup only runs when gateway
            // authentication, a DSR printer and the EnableGatewayDsr flag all hold. "is true"
            // treats a null DSR section or flag as disabled.
            if (_loginConfig.CurrentValue?.AuthenticationMethod == TALMEVIO.PersonalPrint.Service.Configuration.AuthenticationMethod.Gateway
                && job.Printer.IsDirectSecureRelease
                && _config.CurrentValue?.DSR?.EnableGatewayDsr is true
                && await IsGatewayDsrSupported())
            {
                // Unlike the other options, this CurrentValue is used without a null check.
                var transport = _notificationsConfig.CurrentValue.Transport;
                // With an Invalid transport, selection falls through to the direct, VPSX and
                // default steps, and the job's NotificationMethod is left as it was.
                if (transport != TALMEVIO.Gateway.API.Models.Notifications.NotificationServiceTransport.Invalid)
                {
                    // Changes the job itself: the transport's enum name is stored on it before the
                    // DSR protocol is returned.
                    job.NotificationMethod = transport.ToString();
                    return PrintProtocol.DirectSecureRelease;
                }
            }

            // Only direct printers are considered here. TryGetDirectProtocol returns false only
            // when the TCP host is empty; an unknown comm type still returns true with a fallback
            // protocol.
            if (job.Printer.PrinterIsDirect && TryGetDirectProtocol(job, out PrintProtocol directProtocol))
            {
                return directProtocol!;
            }

            // Reached by non-direct printers and by direct printers that have no TCP host.
            if (TryGetVpsxProtocol(job, out PrintProtocol vpsxProtocol))
            {
                return vpsxProtocol!;
            }

            // The last resort; it may still swap a direct default for IPP when no TCP host is set.
            return GetDefaultPrintProtocol(job);
        }

        #region Protocol Helpers *********************************

        /// <summary>
        /// Attempt to determine the direct print protocol from the job properties
        /// </summary>
        /// <param name="job">ManagedJob</param>
        /// <param name="protocol">Out parameter for the direct print protocol</param>
        /// <returns>True if a supported direct print protocol was determined; otherwise False</returns>
        private bool TryGetDirectProtocol(ManagedJob job, out PrintProtocol protocol)
        {
            // This is the value left in the out parameter when the method returns false.
            protocol = PrintProtocol.DirectIP;
            if (string.IsNullOrEmpty(job.Printer.PrinterTcpHost))
            {
                _logger.LogWarning(
                    "Cannot use Direct IP printing due to missing TCPHOST in port configuration");

                _logger.LogWarning(
                    "Will attempt to submit to VPSX instead");

                return false;
            }

            // A null comm type becomes empty and lands in the default branch. Upper-casing makes
            // the match case-insensitive, so "tcpip/ipps" selects DirectIPPS.
            var commType = job.Printer.PrinterCommType ?? string.Empty;
            switch (commType.ToUpperInvariant())
            {
                case "TCPIP/LPD":
                case "TCPIP/LPR":
                case "DIRECTLPR":
                case "LPR":
                case "LPD":
                    protocol = PrintProtocol.DirectLPR;
                    break;
                case "TCPIP/PJL":
                case "TCPIP/ZPL":
                case "PJL":
                case "ZPL":
                case "TCPIP/SOCK":
                case "TCPIP/SECURE":
                case "SOCK":
                case "SECURE":
                case "DIRECT":
                    protocol = PrintProtocol.DirectIP;
                    break;
                case "TCPIP/IPP":
                case "IPP":
                    protocol = PrintProtocol.DirectIPP;
                    break;
                case "TCPIP/IPPS":
                case "IPPS":
                    protocol = PrintProtocol.DirectIPPS;
                    break;
                // An unrecognised comm type still counts as success. The configured default is
                // used only if it is DirectIP or DirectLPR; any other default becomes DirectIP.
                // For example, a default of IPP yields DirectIP.
                default:
                    _logger.WithProperty("commType", commType)
                        .LogWarning("Invalid direct print comm type, determining an alternative using configured JobProtocol");

                    // Reads the configuration again here, because this branch needs
                    // DefaultProtocol and the option may be null.
                    var config = _config.CurrentValue ?? new PrintingConfiguration();
                    var defaultProtocol = config.DefaultProtocol;
                    switch (defaultProtocol)
                    {
                        case PrintProtocol.DirectIP:
                            _logger.LogWarning(
                                "Using default print protocol (DirectIP)");

                            protocol = PrintProtocol.DirectIP;
                            break;
                        case PrintProtocol.DirectLPR:
                            _logger.LogWarning(
                                "Using default print protocol (DirectLPR)");

                            protocol = PrintProtocol.DirectLPR;
                            break;
                        default:
                            _logger.LogWarning(
                                "Default print protocol is not direct - Using DirectIP instead");

                            protocol = PrintProtocol.DirectIP;
                            break;
                    }

                    break;
            }

            // Every path that gets past the TCP host check returns true, so the VPSX step is
            // skipped for any direct printer that has a host.
            return true;
        }

        /// <summary>
        /// Attempt to determine the VPSX print protocol from the job properties
        /// </summary>
        /// <param name="job">ManagedJob</param>
        /// <param name="protocol">Out parameter for the VPSX print protocol</param>
        /// <returns>True if a supported VPSX print protocol was determined; otherwise False</returns>
        private bool TryGetVpsxProtocol(ManagedJob job, out PrintProtocol protocol)
        {
            // IPP stays in place when the comm type maps to IPP but the printer has no VPSX IPP
            // URL.
            protocol = PrintProtocol.IPP;
            if (string.IsNullOrEmpty(job.Printer.VpsxCommType))
            {
                _logger.LogWarning(
                    "No VPSX comm type configured for printer, will attempt to use the default print protocol instead");
                return false;
            }

            // The null-forgiving operator relies on the IsNullOrEmpty check just above.
            switch (job.Printer.VpsxCommType!.ToUpperInvariant())
            {
                case "TCPIP/IPP":
                case "IPP":
                // WINAPI is handled the same way as the IPP comm types.
                case "WINAPI":

                    if (job.Printer?.VpsxIppUrl != null)
                    {
                        if (job.Printer.VpsxIppUrl.StartsWith("https://", StringComparison.OrdinalIgnoreCase)
                            || job.Printer.VpsxIppUrl.StartsWith("ipps://", StringComparison.OrdinalIgnoreCase))
                        {
                            _logger.WithProperty("originalCommType", job.Printer.VpsxCommType)
                                .WithProperty("printerUrl", job.Printer.VpsxIppUrl)
                                .LogDebug("Forcing print to IPPS due to printer URI");

                            protocol = PrintProtocol.IPPS;
                        }
                        else
                        {
                            protocol = PrintProtocol.IPP;
                        }
                    }

                    break;
                // The secure comm types always give IPPS, whatever the URL.
                case "TCPIP/IPPS":
                case "IPPS":
                    protocol = PrintProtocol.IPPS;
                    break;
                // Each LPR and LPD spelling maps to the same VPSX LPR protocol.
                case "TCPIP/LPD":
                case "TCPIP/LPR":
                case "LPR":
                case "LPD":
                    protocol = PrintProtocol.LPR;
                    break;
                // Returning false sends GetProtocolAsync on to GetDefaultPrintProtocol.
                default:
                    _logger.LogWarning(
                        "Unsupported VPSX comm type, will attempt to use the default print protocol instead");
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Based on the printing configuration determine a print protocol
        /// </summary>
        /// <param name="job">ManagedJob</param>
        /// <returns>PrintProtocol</returns>
        private PrintProtocol GetDefaultPrintProtocol(ManagedJob job)
        {
            // Only DirectIP and DirectLPR are replaced with IPP when the TCP host is empty. Any
            // other configured default, including DirectIPP or DirectIPPS, is returned unchanged.
            var hostConfigured = !string.IsNullOrEmpty(job.Printer.PrinterTcpHost);
            var config = _config.CurrentValue ?? new PrintingConfiguration();
            var defaultProtocol = config.DefaultProtocol;
            if (!hostConfigured)
            {
                if (defaultProtocol == PrintProtocol.DirectIP || defaultProtocol == PrintProtocol.DirectLPR)
                {
                    _logger.LogWarning(
                        "Using standard IPP submission to VPSX instead since TCPHOST is not configured");
                    defaultProtocol = PrintProtocol.IPP;
                }
            }

            return defaultProtocol;
        }

        #endregion Protocol Helpers

        #region Gateway DSR Support ******************************

        /// <summary>
        /// Returns true only when the server's feature list contains "gatewayDsr"; a null list
        /// gives false. Any failure is logged and rethrown as CapabilitiesUnknownException, which
        /// stops protocol selection instead of letting it fall back.
        /// </summary>
        private async Task<bool> IsGatewayDsrSupported()
        {
            try
            {
                var capabilities = await _capabilities.GetSupportedFeaturesAsync();
                return capabilities?.Contains("gatewayDsr") is true;
            }
            catch (Exception e)
            {
                _logger.WithProperty("feature", "gatewayDsr")
                    .LogError(e, "Failed to determine print server capabilities");

                throw new CapabilitiesUnknownException("Print server capability check failed");
            }
        }

        #endregion Gateway DSR Support
    }
}
