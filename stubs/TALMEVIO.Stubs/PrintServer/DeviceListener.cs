// Stand-in for the printing devices behind direct printers (what 003 DirectIpSubmitter sends raw jobs to):
// for each printer with a DeviceType printing on its own DevicePort, a TCP listener on 127.0.0.1:DevicePort
// that records all a connection sends as a printed job of that printer in PrintServerState.
using System.Net;
using System.Net.Sockets;

namespace TALMEVIO.Stubs.PrintServer;

public class DeviceListener(PrintServerState state, ILogger<DeviceListener> logger) : IHostedService
{
    private readonly CancellationTokenSource _stop = new();

    public Task StartAsync(CancellationToken cancellationToken)
    {
        foreach (var printer in state.Printers)
        {
            Listen(printer.Name);
        }
        state.PrinterAdded += Listen;
        return Task.CompletedTask;
    }

    public Task StopAsync(CancellationToken cancellationToken)
    {
        _stop.Cancel();
        return Task.CompletedTask;
    }

    private void Listen(string name)
    {
        var printer = state.FindPrinter(name);
        if (printer?.DeviceType == null || printer.DevicePort == 0 || state.PrinterPortOf(printer) != printer.DevicePort)
        {
            return;
        }
        var listener = new TcpListener(IPAddress.Loopback, printer.DevicePort);
        listener.Start();
        logger.LogInformation("Device {Printer} ({Type}) listening on 127.0.0.1:{Port}", name, printer.DeviceType, printer.DevicePort);
        _ = Task.Run(async () =>
        {
            using var stop = _stop.Token.Register(listener.Stop);
            while (!_stop.IsCancellationRequested)
            {
                _ = ReceiveAsync(name, await listener.AcceptTcpClientAsync(_stop.Token));
            }
        });
    }

    private async Task ReceiveAsync(string printer, TcpClient client)
    {
        using (client)
        {
            var data = new MemoryStream();
            await client.GetStream().CopyToAsync(data, _stop.Token);
            var job = state.AddJob(printer, "Device", data.ToArray(), j =>
            {
                j.Host = client.Client.RemoteEndPoint?.ToString();
                j.Status = "Printed";
                j.Ended = DateTimeOffset.UtcNow;
            });
            logger.LogInformation("Device job {Id} ({Bytes} bytes) printed on {Printer}", job.Id, job.Data.Length, printer);
        }
    }
}
