using System.Diagnostics;
using System.Net;
using System.Net.Sockets;

namespace TALMEVIO.IPP.Tests;

/// <summary>
/// A real IPP printer on localhost: Debian's ippeveprinter (package cups-ipp-utils). It only
/// starts with a running Avahi client, so a private D-Bus bus and an avahi-daemon limited to the
/// loopback interface are started first (packages dbus-daemon, avahi-daemon). Missing tools fail
/// the tests; nothing is skipped.
/// </summary>
public sealed class IppEveServer : IDisposable
{
    private readonly string _dir = Directory.CreateTempSubdirectory("ippeve-").FullName;
    private readonly List<Process> _processes = [];

    public int Port { get; }

    public Uri PrinterUri => new($"ipp://127.0.0.1:{Port}/ipp/print");

    public IppEveServer()
    {
        foreach (var tool in new[] { "/usr/sbin/ippeveprinter", "/usr/sbin/avahi-daemon", "/usr/bin/dbus-daemon" })
        {
            if (!File.Exists(tool))
                throw new InvalidOperationException($"{tool} is missing: apt-get install -y cups-ipp-utils avahi-daemon dbus-daemon");
        }

        var bus = Start("/usr/bin/dbus-daemon", $"--session --nofork --print-address=1 --address=unix:path={_dir}/bus", null);
        var busAddress = bus.StandardOutput.ReadLine();
        _ = bus.StandardOutput.ReadToEndAsync();

        File.WriteAllText(Path.Combine(_dir, "avahi.conf"),
            "[server]\nallow-interfaces=lo\nuse-ipv6=no\n[wide-area]\nenable-wide-area=no\n[publish]\npublish-addresses=no\npublish-hinfo=no\npublish-workstation=no\n");
        var avahi = Start("/usr/sbin/avahi-daemon", $"-f {_dir}/avahi.conf --no-drop-root --no-chroot --no-rlimits", busAddress);
        string? line;
        while ((line = avahi.StandardError.ReadLine()) != null && !line.StartsWith("Server startup complete"))
        {
        }
        if (line == null)
            throw new InvalidOperationException("avahi-daemon did not start");
        _ = avahi.StandardError.ReadToEndAsync();
        _ = avahi.StandardOutput.ReadToEndAsync();

        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        Port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        var printer = Start("/usr/sbin/ippeveprinter", $"-p {Port} -n localhost -d {_dir} -f application/octet-stream,text/plain Test", busAddress);
        _ = printer.StandardError.ReadToEndAsync();
        _ = printer.StandardOutput.ReadToEndAsync();

        for (var sw = Stopwatch.StartNew(); ; Thread.Sleep(50))
        {
            try
            {
                using var c = new TcpClient();
                c.Connect(IPAddress.Loopback, Port);
                return;
            }
            catch (SocketException) when (sw.ElapsedMilliseconds < 10000)
            {
            }
        }
    }

    private Process Start(string file, string args, string? busAddress)
    {
        var psi = new ProcessStartInfo(file, args) { RedirectStandardOutput = true, RedirectStandardError = true };
        if (busAddress != null)
            psi.Environment["DBUS_SYSTEM_BUS_ADDRESS"] = busAddress;
        var p = Process.Start(psi)!;
        _processes.Add(p);
        return p;
    }

    public void Dispose()
    {
        foreach (var p in Enumerable.Reverse(_processes))
        {
            p.Kill(true);
            p.WaitForExit();
            p.Dispose();
        }
        Directory.Delete(_dir, true);
    }
}
