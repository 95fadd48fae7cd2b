/*
 * Support code for a raw TCP (DirectIP) print submitter: it decides which printer status query to
 * request, logs each socket stage reported by the client, and turns a PJL status reply that shows
 * a fault into an exception. Configuration is read through IOptionsMonitor on each call, so a
 * change to Printing:DisableStatusChecks applies to the next job without a restart.
 * OnStatusChanged is the entry point for client events; it logs known stages and passes status
 * replies to PrinterStatusReceived, whose exceptions leave through the handler to the code that
 * raised the event. Two helpers map PJL and ZPL replies to short user-facing texts.
 */
using TALMEVIO.Logging.Structured;
using TALMEVIO.Printing;
using TALMEVIO.Printing.Pjl;
using TALMEVIO.Printing.Zpl;
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.Print;
using TALMEVIO.PersonalPrint.Service.Configuration.Printing;
using TALMEVIO.PersonalPrint.Service.Models.Print;
using Microsoft.Extensions.Options;
using System.Net.Sockets;

namespace TALMEVIO.PersonalPrint.Service.Services.Print.Submitters;

public partial class DirectIpSubmitter : IPrintSubmitter
{
    private readonly ILogger<DirectIpSubmitter> _logger;
    private readonly IOptionsMonitor<PrintingConfiguration> _config;
    private readonly ISnmpPrinterStatusProvider _snmpStatusProvider;

    public DirectIpSubmitter(ILogger<DirectIpSubmitter> logger, IOptionsMonitor<PrintingConfiguration> config, ISnmpPrinterStatusProvider snmpStatusProvider)
    {
        _logger = logger;
        _config = config;
        _snmpStatusProvider = snmpStatusProvider;
    }

    public PrintProtocol Protocol => PrintProtocol.DirectIP;

    /// <summary>
    /// Chooses the status query to send before printing. The global DisableStatusChecks flag wins
    /// over any printer setting, and a null configuration counts as not disabled. Otherwise a check
    /// is requested only when the printer asks for one and its comm type names PJL or ZPL.
    /// </summary>
    private TALMEVIO.Printing.PrinterStatusCheck GetStatusCheckType(ManagedJob job)
    {
        if (_config.CurrentValue?.DisableStatusChecks ?? false)
        {
            _logger.LogTrace("SOCK Client - Skipping PJL/ZPL printer status checks due to Printing:DisableStatusChecks");
            return PrinterStatusCheck.None;
        }

        var type = PrinterStatusCheck.None;
        if (job.Printer.CheckStatusBeforePrinting)
        {
            // The comparison ignores case: "tcpip/zpl" upper-cases to "TCPIP/ZPL" and yields ZPL.
            // A null comm type makes the switch input null, which falls to the discard arm and
            // gives None, as does any unlisted text such as "TCPIP/RAW".
            type = job.Printer.PrinterCommType?.ToUpperInvariant() switch
            {
                "TCPIP/PJL" => PrinterStatusCheck.PJL,
                "PJL" => PrinterStatusCheck.PJL,
                "TCPIP/ZPL" => PrinterStatusCheck.ZPL,
                "ZPL" => PrinterStatusCheck.ZPL,
                _ => PrinterStatusCheck.None
            };
        }

        // Logged whether None came from the printer flag being off or from an unrecognised comm
        // type; both properties are attached so the two cases can be told apart.
        if (type == PrinterStatusCheck.None)
        {
            _logger
                .WithProperty("checkStatusBeforePrinting", job.Printer.CheckStatusBeforePrinting)
                .WithProperty("commType", job.Printer.PrinterCommType)
                .LogTrace("SOCK Client - Skipping PJL/ZPL printer status checks due to printer definition");
        }

        return type;
    }

    /// <summary>
    /// Maps socket stages to log text; any other status returns null, which OnStatusChanged treats
    /// as nothing to log.
    /// </summary>
    private static string? GetStatusLogMessage(RawTcpPrintStatusEvent e)
    {
        var result = e.Status switch
        {
            RawTcpPrintStatus.SocketConnectStarting => "Beginning socket connect",
            RawTcpPrintStatus.SocketConnectSucceeded => "Connected to endpoint",
            RawTcpPrintStatus.PrinterStatusReceived => "Printer status received",
            RawTcpPrintStatus.DataPosted => "Data sent over socket",
            RawTcpPrintStatus.SocketShutdownStarting => "Disconnecting",
            RawTcpPrintStatus.SocketShutdownCompleted => "Socket disconnected",
            _ => null
        };

        return result;
    }

    /// <summary>
    /// Handles a status reply, with PJL taking precedence when both PJL and ZPL data are present. A
    /// reply carrying an error message only logs the failure and lets printing continue; only a PJL
    /// fault flag on an online printer stops the job by throwing PjlStatusException. ZPL replies
    /// are only logged here and never throw.
    /// </summary>
    private void PrinterStatusReceived(RawTcpPrintStatusEvent e)
    {
        if (e.PjlStatus is not null)
        {
            if (!string.IsNullOrEmpty(e.PjlStatus.ErrorMessage))
            {
                _logger
                    .WithProperty("errorMessage", e.PjlStatus.ErrorMessage)
                    .LogError("Failed to check printer status via PJL");

                return;
            }

            _logger
                .WithProperty("display", e.PjlStatus.Display)
                .WithProperty("online", e.PjlStatus.Online)
                .WithProperty("statusCode", e.PjlStatus.StatusCode)
                .WithProperty("rawStatusCode", e.PjlStatus.RawStatusCode)
                .LogDebug("Printer PJL status received");
            // Fault flags are inspected only for an online printer, so an offline reply never
            // throws from here.
            if (!e.PjlStatus.Online)
            {
                return;
            }

            // The first set flag in this order decides the exception message; a reply reporting
            // both a full disk and a paper jam is reported as a full disk.
            if (e.PjlStatus.IsDiskFull)
            {
                throw new PjlStatusException(e.PjlStatus, "Printer disk is full");
            }
            if (e.PjlStatus.IsPaperJam)
            {
                throw new PjlStatusException(e.PjlStatus, "Printer has a paper jam");
            }
            if (e.PjlStatus.IsInkTonerEmpty)
            {
                throw new PjlStatusException(e.PjlStatus, "Printer ink/toner is empty");
            }
            if (e.PjlStatus.IsTrayMissing)
            {
                throw new PjlStatusException(e.PjlStatus, "Printer tray is missing");
            }
            if (e.PjlStatus.IsOutOfPaper)
            {
                throw new PjlStatusException(e.PjlStatus, "Printer is out of paper");
            }
            if (e.PjlStatus.IsOutputBinFill)
            {
                throw new PjlStatusException(e.PjlStatus, "Printer output bin is full");
            }
        }
        else if (e.ZplStatus is not null)
        {
            if (!string.IsNullOrEmpty(e.ZplStatus.ErrorMessage))
            {
                _logger
                    .WithProperty("errorMessage", e.ZplStatus.ErrorMessage)
                    .LogError("Failed to check printer status via ZPL");

                return;
            }

            _logger
                .WithProperty("paused", e.ZplStatus.Paused)
                .WithProperty("bufferFull", e.ZplStatus.BufferFull)
                .WithProperty("headUp", e.ZplStatus.HeadUp)
                .WithProperty("overTemp", e.ZplStatus.OverTemp)
                .WithProperty("paperOut", e.ZplStatus.PaperOut)
                .WithProperty("ribbonOut", e.ZplStatus.RibbonOut)
                .LogDebug("Printer ZPL status received");
        }
    }

    /// <summary>
    /// Builds a short user-facing text for a PJL status. Checks run in a fixed order and the first
    /// match wins, so a status that is both out of paper and jammed gives "Out of paper". A
    /// reply-level error message takes precedence over every flag, and the generic text is returned
    /// when nothing matches.
    /// </summary>
    private static string GetPjlStatusErrorMessage(PjlStatus status)
    {
        if (!string.IsNullOrEmpty(status.ErrorMessage))
        {
            return "Printer returned error";
        }
        if (status.IsOutOfPaper)
        {
            return "Out of paper";
        }
        if (status.IsOutputBinFill)
        {
            return "Output tray full";
        }
        if (status.IsInkTonerEmpty)
        {
            return "Out of ink/toner";
        }
        if (status.IsPaperJam)
        {
            return "Paper jam";
        }
        if (status.IsDiskFull)
        {
            return "Disk full";
        }
        if (status.IsTrayMissing)
        {
            return "Tray missing";
        }
        // This numeric status code is consulted only after every named flag is clear, and the
        // offline check comes after it.
        if ((int)status.StatusCode == 40021)
        {
            return "Cover open";
        }
        if (!status.Online)
        {
            return "Printer stopped";
        }

        return "Printer returned error";
    }

    /// <summary>
    /// Same first-match rule for ZPL: an error message wins, then paper out, paused, buffer full,
    /// over temperature, ribbon out and head up, in that order; a paused printer with its head up
    /// yields "Printer stopped".
    /// </summary>
    private static string GetZplStatusErrorMessage(ZplStatus status)
    {
        if (!string.IsNullOrEmpty(status.ErrorMessage))
        {
            return "Printer returned error";
        }
        if (status.PaperOut)
        {
            return "Out of paper";
        }
        if (status.Paused)
        {
            return "Printer stopped";
        }
        if (status.BufferFull)
        {
            return "Disk full";
        }
        if (status.OverTemp)
        {
            return "Too hot";
        }
        if (status.RibbonOut)
        {
            return "Out of ink/toner";
        }
        if (status.HeadUp)
        {
            return "Cover open";
        }

        return "Printer returned error";
    }

    /// <summary>
    /// Fault exceptions originate from this handler, so a status check only affects a job while
    /// this method is attached to the client's status event.
    /// </summary>
    private void OnStatusChanged(object sender, RawTcpPrintStatusEvent e)
    {
        var logMessage = GetStatusLogMessage(e);
        if (!string.IsNullOrEmpty(logMessage))
        {
            _logger
                .WithProperty("status", logMessage)
                .WithProperty("endpoint", e.EndPoint)
                .WithProperty("bytesSent", e.BytesSent)
                .LogDebug("SOCK Client - Socket status changed");
        }

        // Only the status-received stage carries printer status data to inspect.
        if (e.Status == RawTcpPrintStatus.PrinterStatusReceived)
        {
            PrinterStatusReceived(e);
        }
    }
}
