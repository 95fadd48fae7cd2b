using System.Net;
using System.Net.Sockets;
using System.Text;
using TALMEVIO.Logging.Structured;
using TALMEVIO.Net.Extensions;
using TALMEVIO.Printing;
using TALMEVIO.Printing.Pjl;
using TALMEVIO.Printing.Zpl;
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.Print;
using TALMEVIO.PersonalPrint.Service.Configuration.Printing;
using TALMEVIO.PersonalPrint.Service.Models.Print;

namespace TALMEVIO.PersonalPrint.Service.Services.Print.Submitters;

/// <summary>
/// The raw TCP (port 9100) delivery: connect, optionally query the printer's PJL or ZPL status,
/// stream the job, then shut the connection down.
/// </summary>
public partial class DirectIpSubmitter
{
    private const int DefaultPort = 9100;

    /// <summary>
    /// PJL status query wrapped in universal exit language sequences.
    /// </summary>
    private const string PjlStatusQuery = "\u001B%-12345X@PJL\r\n@PJL INFO STATUS\r\n\u001B%-12345X";

    /// <summary>
    /// ZPL host status query; the printer answers with three STX..ETX framed strings.
    /// </summary>
    private const string ZplStatusQuery = "~HS";

    public async Task<JobSubmitResult> SubmitAsync(Stream source, ManagedJob job, CancellationToken cancellationToken = default)
    {
        var host = job.Printer.PrinterTcpHost;
        var port = job.Printer.PrinterTcpPort == 0 ? DefaultPort : job.Printer.PrinterTcpPort;
        if (string.IsNullOrEmpty(host))
        {
            return new JobSubmitResult(false, "Invalid print argument");
        }

        var snmpSubmitResult = await _snmpStatusProvider.GetSnmpStatusAsSubmitResult(job.Printer);
        if (!snmpSubmitResult.Successful)
        {
            return snmpSubmitResult;
        }

        var config = _config.CurrentValue?.DirectIP ?? new DirectIPConfiguration();
        var statusCheck = GetStatusCheckType(job);
        ZplStatus? zplStatus = null;

        using var logScope = _logger.WithProperty("host", host).WithProperty("port", port).BeginScope();

        try
        {
            var address = await ResolveAsync(host, job.GetPrinterTcpFamily(), cancellationToken);
            var endPoint = new IPEndPoint(address, port);

            using var socket = new Socket(address.AddressFamily, SocketType.Stream, ProtocolType.Tcp);

            OnStatusChanged(this, new RawTcpPrintStatusEvent { Status = RawTcpPrintStatus.SocketConnectStarting, EndPoint = endPoint });
            await socket.ConnectWithTimeoutAsync(address, port, config.ConnectTimeout, cancellationToken);
            OnStatusChanged(this, new RawTcpPrintStatusEvent { Status = RawTcpPrintStatus.SocketConnectSucceeded, EndPoint = endPoint });

            if (statusCheck == PrinterStatusCheck.PJL)
            {
                var pjlStatus = await QueryPjlStatusAsync(socket, config, cancellationToken);
                OnStatusChanged(this, new RawTcpPrintStatusEvent { Status = RawTcpPrintStatus.PrinterStatusReceived, EndPoint = endPoint, PjlStatus = pjlStatus });
            }
            else if (statusCheck == PrinterStatusCheck.ZPL)
            {
                zplStatus = await QueryZplStatusAsync(socket, config, cancellationToken);
                OnStatusChanged(this, new RawTcpPrintStatusEvent { Status = RawTcpPrintStatus.PrinterStatusReceived, EndPoint = endPoint, ZplStatus = zplStatus });
            }

            long bytesSent = 0;
            var buffer = new byte[config.BufferSize > 0 ? config.BufferSize : 8192];
            int read;
            while ((read = await source.ReadAsync(buffer, cancellationToken)) > 0)
            {
                var offset = 0;
                while (offset < read)
                {
                    offset += await socket.SendWithTimeoutAsync(new ArraySegment<byte>(buffer, offset, read - offset), config.SendTimeout, SocketFlags.None, cancellationToken);
                }
                bytesSent += read;
            }
            OnStatusChanged(this, new RawTcpPrintStatusEvent { Status = RawTcpPrintStatus.DataPosted, EndPoint = endPoint, BytesSent = bytesSent });

            OnStatusChanged(this, new RawTcpPrintStatusEvent { Status = RawTcpPrintStatus.SocketShutdownStarting, EndPoint = endPoint, BytesSent = bytesSent });
            socket.Shutdown(SocketShutdown.Send);
            socket.Close();
            OnStatusChanged(this, new RawTcpPrintStatusEvent { Status = RawTcpPrintStatus.SocketShutdownCompleted, EndPoint = endPoint, BytesSent = bytesSent });
        }
        catch (PjlStatusException ex)
        {
            _logger.LogError(ex, "SOCK Client - Printer PJL status does not allow printing");
            return new JobSubmitResult(false, GetPjlStatusErrorMessage(ex.Status), ex.Message);
        }
        catch (Exception ex)
        {
            _logger.LogError(ex, "SOCK Client - Error printing job via raw TCP");
            // A ZPL status with a condition explains the failure better than the socket error.
            var message = zplStatus is { } z && (z.PaperOut || z.Paused || z.BufferFull || z.OverTemp || z.RibbonOut || z.HeadUp)
                ? GetZplStatusErrorMessage(z)
                : "Error communicating with printer";
            return new JobSubmitResult(false, message, $"Error printing job via raw TCP\n\n{ex.Message}");
        }

        return new JobSubmitResult(true, "Delivered to printer");
    }

    private static async Task<IPAddress> ResolveAsync(string host, AddressFamily family, CancellationToken cancellationToken)
    {
        if (IPAddress.TryParse(host, out var address))
        {
            return address;
        }

        var addresses = family == AddressFamily.Unspecified
            ? await Dns.GetHostAddressesAsync(host, cancellationToken)
            : await Dns.GetHostAddressesAsync(host, family, cancellationToken);
        return addresses.FirstOrDefault() ?? throw new SocketException((int)SocketError.HostNotFound);
    }

    /// <summary>
    /// Sends @PJL INFO STATUS and reads the reply up to its form feed. Parse failures are reported
    /// in ErrorMessage rather than thrown.
    /// </summary>
    private static async Task<PjlStatus> QueryPjlStatusAsync(Socket socket, DirectIPConfiguration config, CancellationToken cancellationToken)
    {
        try
        {
            await socket.SendWithTimeoutAsync(Encoding.ASCII.GetBytes(PjlStatusQuery), config.SendTimeout, SocketFlags.None, cancellationToken);
            var reply = await ReceiveUntilAsync(socket, config, text => text.Contains('\f'), cancellationToken);
            return ParsePjlStatus(reply);
        }
        catch (Exception ex) when (ex is not OperationCanceledException)
        {
            return new PjlStatus { ErrorMessage = ex.Message };
        }
    }

    internal static PjlStatus ParsePjlStatus(string reply)
    {
        var status = new PjlStatus();
        var codeFound = false;
        foreach (var rawLine in reply.Split('\n'))
        {
            var line = rawLine.Trim('\r', '\f', ' ');
            var separator = line.IndexOf('=');
            if (separator <= 0)
            {
                continue;
            }

            var key = line[..separator].Trim();
            var value = line[(separator + 1)..].Trim().Trim('"');
            switch (key.ToUpperInvariant())
            {
                case "CODE":
                    codeFound = int.TryParse(value, out var code);
                    status.RawStatusCode = code;
                    break;
                case "DISPLAY":
                    status.Display = value;
                    break;
                case "ONLINE":
                    status.Online = value.Equals("TRUE", StringComparison.OrdinalIgnoreCase);
                    break;
            }
        }

        if (!codeFound)
        {
            status.ErrorMessage = "Invalid PJL status response";
        }

        return status;
    }

    /// <summary>
    /// Sends ~HS and reads the three framed status strings.
    /// </summary>
    private static async Task<ZplStatus> QueryZplStatusAsync(Socket socket, DirectIPConfiguration config, CancellationToken cancellationToken)
    {
        try
        {
            await socket.SendWithTimeoutAsync(Encoding.ASCII.GetBytes(ZplStatusQuery), config.SendTimeout, SocketFlags.None, cancellationToken);
            var reply = await ReceiveUntilAsync(socket, config, text => text.Count(c => c == '\u0003') >= 3, cancellationToken);
            return ParseZplStatus(reply);
        }
        catch (Exception ex) when (ex is not OperationCanceledException)
        {
            return new ZplStatus { ErrorMessage = ex.Message };
        }
    }

    /// <summary>
    /// String 1: comm settings, paper out, pause, label length, formats in buffer, buffer full,
    /// diagnostic mode, partial format, unused, corrupt RAM, under temperature, over temperature.
    /// String 2: function settings, unused, head up, ribbon out, ...
    /// </summary>
    internal static ZplStatus ParseZplStatus(string reply)
    {
        var strings = reply.Split('\u0002', StringSplitOptions.RemoveEmptyEntries)
            .Select(s => s.Split('\u0003')[0].Split(','))
            .Where(fields => fields.Length > 1)
            .ToList();

        if (strings.Count < 2 || strings[0].Length < 12 || strings[1].Length < 4)
        {
            return new ZplStatus { ErrorMessage = "Invalid ZPL status response" };
        }

        static bool Flag(string[] fields, int index) => fields[index].Trim() == "1";

        return new ZplStatus
        {
            PaperOut = Flag(strings[0], 1),
            Paused = Flag(strings[0], 2),
            BufferFull = Flag(strings[0], 5),
            OverTemp = Flag(strings[0], 11),
            HeadUp = Flag(strings[1], 2),
            RibbonOut = Flag(strings[1], 3)
        };
    }

    private static async Task<string> ReceiveUntilAsync(Socket socket, DirectIPConfiguration config, Func<string, bool> isComplete, CancellationToken cancellationToken)
    {
        var text = new StringBuilder();
        var buffer = new byte[1024];
        while (!isComplete(text.ToString()))
        {
            var received = await socket.ReceiveWithTimeoutAsync(new ArraySegment<byte>(buffer), config.SendTimeout, SocketFlags.None, cancellationToken);
            if (received == 0)
            {
                break;
            }
            text.Append(Encoding.ASCII.GetString(buffer, 0, received));
        }

        return text.ToString();
    }
}
