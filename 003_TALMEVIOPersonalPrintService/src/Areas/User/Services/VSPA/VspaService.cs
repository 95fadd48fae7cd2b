/*
 * Reconciles the printers installed on this machine with the printer list returned for a VSPA
 * session whenever a VSPA event arrives. ProcessEventAsync does nothing unless the gateway is
 * enabled. Otherwise it stops every injected printer monitor and returns at once on Disconnect.
 * For other events it fetches the session's printers and compares them with the managed printers
 * still present locally. It then removes and installs through the local printer manager and
 * restarts the monitors. The monitors stay stopped after a Disconnect, or when the printer fetch
 * returns null, until a later event runs to the end.
 */
using TALMEVIO.Extensions;
using TALMEVIO.Gateway.API.Models.PrintServer.VSPA;
using TALMEVIO.Logging.Structured;
using TALMEVIO.PersonalPrint.Service.Configuration;
using TALMEVIO.PersonalPrint.Service.Models.PrinterManagement;
using TALMEVIO.PersonalPrint.Service.Models.VSPA;
using TALMEVIO.PersonalPrint.Service.Services.PrinterManagement;
using TALMEVIO.PersonalPrint.Service.Services.VSPA;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.Gateway;
using TALMEVIO.PersonalPrint.Service.Services.Print;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.VSPA
{
    public class VspaService : IVspaService
    {
        private readonly IVspaPrinterSource _vspaPrinterSource;
        private readonly IVspaLocalPrinterManager _vspaLocalPrinterManager;
        private readonly IEnumerable<IPrinterMonitor> _printerMonitors;
        private readonly IHostApplicationLifetime _hostApplicationLifetime;
        private readonly IUserServiceGatewayInteraction _gatewayInteraction;
        private readonly VspaConfiguration _configuration;
        private readonly IDefaultPrinterManager _defaultPrinterManager;
        private readonly ILogger<VspaService> _logger;

        public VspaService(IVspaPrinterSource vspaPrinterSource,
            IVspaLocalPrinterManager vspaLocalPrinterManager,
            IEnumerable<IPrinterMonitor> printerMonitors,
            IHostApplicationLifetime hostApplicationLifetime,
            IUserServiceGatewayInteraction gatewayInteraction,
            IOptionsMonitor<VspaConfiguration> configuration,
            IDefaultPrinterManager defaultPrinterManager,
            ILogger<VspaService> logger)
        {
            _vspaPrinterSource = vspaPrinterSource;
            _vspaLocalPrinterManager = vspaLocalPrinterManager;
            _printerMonitors = printerMonitors;
            _hostApplicationLifetime = hostApplicationLifetime;
            _gatewayInteraction = gatewayInteraction;
            // The value is read once here, and a null CurrentValue falls back to a
            // default-constructed configuration.
            _configuration = configuration.CurrentValue ?? new VspaConfiguration();
            _defaultPrinterManager = defaultPrinterManager;
            _logger = logger;
        }

        public async Task ProcessEventAsync(VspaSession session, VspaEventType eventType)
        {
            if(!_gatewayInteraction.IsGatewayEnabled())
            {
                _logger.LogInformation("PPM is not configured to use the TALMEVIO/Gateway");
                return;
            }

            _logger.WithProperty("eventType", eventType)
                .LogInformation("Starting VSPA connection");

            // The monitors are materialized once, so the same instances stopped here are the ones
            // restarted at the end of the method.
            var monitorList = _printerMonitors.ToList();

            //Regardless of event type, we want to stop the other monitors.
            //If the event type is connect, the monitors will be restarted by the connection logic.
            //If the event type is disconnect, the monitors will be restarted by the next connection attempt.
            foreach (var monitor in monitorList)
            {
                monitor.Stop();
            }

            // Returning here leaves every monitor stopped.
            if(eventType == VspaEventType.Disconnect)
                return;

            // Only null aborts. An empty list continues, and every surviving mapped printer is
            // then removed.
            var vspaPrinters = (await _vspaPrinterSource.GetVspaPrintersAsync(session, true))?.ToList();

            if (vspaPrinters is null)
            {
                _logger.WithProperty("event", eventType)
                    .LogError("Connection aborted due to failure to retrieve VSPA printers");
                return;
            }

            var localPrinters = await _vspaLocalPrinterManager.GetLocalPrintersAsync();
            // Mappings are deduplicated with LocalPrinterNameComparer. Only those whose
            // LocalPrinterName matches a local printer's FullName, ignoring case, are kept. For
            // example, a mapping whose local printer was deleted drops out here. It is then
            // neither removed nor matched, so its VSPA printer is queued for install again.
            var existingMappedPrinters = (await _vspaLocalPrinterManager.GetManagedPrintersAsync())
                .Distinct(new LocalPrinterNameComparer())
                //ppm may have mapped a printer but it could have been removed locally.  exclude those but stop ppm from installing duplicates
                .Where(m => localPrinters.FirstOrDefault(l => l.FullName.EqualsIgnoreCase(m.LocalPrinterName)) is not null)
                .ToList();


            // The recreate path removes all surviving mappings and reinstalls every VSPA printer,
            // without setting a default printer.
            if(eventType == VspaEventType.Connect && _configuration.RecreatePrintersOnConnect)
            {
                _logger.WithProperty("printersToRemove", existingMappedPrinters.Select(x => x.LocalPrinterName))
                    .WithProperty("printersToInstall", vspaPrinters.Select(x => x.PrinterName))
                    .LogInformation("Removing and installing printers due to VSPA connect with recreate option");

                await RemoveLocalPrintersAsync(existingMappedPrinters);
                await InstallLocalPrintersAsync(vspaPrinters);
            }
            else
            {
                var vspaPrintersToInstall = new List<VspaMappedPrinter>();

                // This starts as a copy of every surviving mapping. Each one matched by a VSPA
                // printer is taken out, so what remains are mappings no longer offered. For
                // example, existing A and B with VSPA printers B and C removes A, installs C and
                // keeps B.
                var printersToRemove = new List<LocalVpsxPrinterMapping>(existingMappedPrinters);

                VspaMappedPrinter defaultPrinterFromAdmin = null;
                LocalVpsxPrinterMapping defaultExistingPrinter = null;

                foreach (var vspaPrinter in vspaPrinters)
                {
                    // Matching compares the mapping's Name with the VSPA PrinterName, ignoring
                    // case. This differs from the LocalPrinterName used in the filter above.
                    var mappedPrinter = printersToRemove.FirstOrDefault(x => x.Name.EqualsIgnoreCase(vspaPrinter.PrinterName));

                    if (mappedPrinter is null)
                    {
                        vspaPrintersToInstall.Add(vspaPrinter);
                    }
                    else
                    {
                        // Taking the match out of the list means a second VSPA printer with the
                        // same name finds no mapping and is queued for install.
                        printersToRemove.Remove(mappedPrinter);
                    }
                    
                    // When several printers are flagged IsDefault, the later one overwrites
                    // defaultPrinterFromAdmin. defaultExistingPrinter changes only when the
                    // flagged printer already had a mapping.
                    if (vspaPrinter.IsDefault)
                    {
                        defaultPrinterFromAdmin = vspaPrinter;

                        if (mappedPrinter is not null)
                        {
                            defaultExistingPrinter = mappedPrinter;
                        }
                    }
                }

                _logger.WithProperty("printersToRemove", printersToRemove.Select(x => x.LocalPrinterName))
                    .WithProperty("printersToInstall", vspaPrintersToInstall.Select(x => x.Name))
                    .WithProperty("printersKeptAsIs", existingMappedPrinters.Except(printersToRemove).Select(x => x.Name))
                    .WithProperty("defaultPrinter", defaultPrinterFromAdmin?.PrinterName)
                    .LogInformation("Removing and installing VSPA printers, setting default printer");

                await RemoveLocalPrintersAsync(printersToRemove);
                await InstallLocalPrintersAsync(vspaPrintersToInstall);

                // The default is applied only to a printer that was already mapped and has a local
                // name. A default printer installed during this call is not set as default here.
                if (defaultExistingPrinter != null && !string.IsNullOrEmpty(defaultExistingPrinter.LocalPrinterName))
                {
                    await _defaultPrinterManager.SetDefaultPrinterAsync(defaultExistingPrinter.LocalPrinterName);
                }
            }

            _logger.WithProperty("event", eventType)
                .LogInformation("VSPA connection completed");

            // Restarting with the host's stopping token lets each monitor's loop end at shutdown.
            var stoppingCancellationToken = _hostApplicationLifetime.ApplicationStopping;

            //Restart the printer monitors after the connection attempt
            foreach (var monitor in monitorList)
            {
                monitor.Start(stoppingCancellationToken);
            }
        }

        /// <summary>
        /// Printers are installed one at a time. A result with Succeeded false is only logged, and
        /// the loop continues. An exception from the manager leaves the method, and
        /// ProcessEventAsync then ends before the monitors are restarted.
        /// </summary>
        private async Task InstallLocalPrintersAsync(IEnumerable<VspaMappedPrinter> printers)
        {
            foreach (var printer in printers)
            {
                _logger.WithProperty("printer", printer.PrinterName)
                    .WithProperty("printerUrl", printer.Url)
                    .LogInformation("Installing printer");

                var result = await _vspaLocalPrinterManager.InstallLocalPrinterAsync(printer);

                _logger.WithProperty("successful", result.Succeeded)
                    .WithProperty("printer", result.PrinterName)
                    .WithProperty("printerUrl", result.PrinterUrl)
                    .LogInformation("Printer install completed");
            }
        }

        /// <summary>
        /// Removal passes both the local name and the mapping's VpsxIppUrl. Failures reported in
        /// the result are logged without stopping the loop, as in the install method.
        /// </summary>
        private async Task RemoveLocalPrintersAsync(IEnumerable<LocalVpsxPrinterMapping> printers)
        {
            foreach(var printer in printers)
            {
                _logger.WithProperty("printer", printer.LocalPrinterName)
                    .LogInformation("Removing printer");

                var result = await _vspaLocalPrinterManager.RemoveLocalPrinterAsync(printer.LocalPrinterName, printer.VpsxIppUrl);

                _logger.WithProperty("successful", result.Succeeded)
                    .WithProperty("printer", result.PrinterName)
                    .LogInformation("Printer remove completed");
            }
        }
    }
}
