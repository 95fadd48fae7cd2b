using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using TALMEVIO.PersonalPrint.Service.Configuration;

namespace TALMEVIO.PersonalPrint.Service.Tests;

[CollectionDefinition(Name, DisableParallelization = true)]
public class ServiceCollection : ICollectionFixture<ServiceFixture>
{
    public const string Name = "service";
}

/// <summary>
/// Starts the system service and then the user service in this process through the program's entry
/// point (`system service`, `user service`), with every directory the program reads moved into a
/// temp dir by its PPM_*_DIR variables and its ports set to free loopback ports by the custom
/// configuration file, which the service and the command-line clients both read.
/// </summary>
public sealed class ServiceFixture : IAsyncLifetime
{
    public string Root { get; } = Path.Combine(Path.GetTempPath(), "ppm-tests-" + Guid.NewGuid().ToString("N")[..8]);
    public string ConfigDir => Path.Combine(Root, "etc");
    public string DataDir => Path.Combine(Root, "lib");
    public string LogDir => Path.Combine(Root, "log");
    public string UserDataDir => Path.Combine(Root, "user");
    public int Port { get; } = FreePort();
    public int IppPort { get; } = FreePort();

    public RunningService SystemHost { get; private set; } = null!;
    public RunningService UserHost { get; private set; } = null!;

    public async Task InitializeAsync()
    {
        Environment.SetEnvironmentVariable("PPM_CONFIG_DIR", ConfigDir);
        Environment.SetEnvironmentVariable("PPM_DATA_DIR", DataDir);
        Environment.SetEnvironmentVariable("PPM_LOG_DIR", LogDir);
        Environment.SetEnvironmentVariable("PPM_USER_DATA_DIR", UserDataDir);
        Directory.CreateDirectory(ConfigDir);
        Directory.CreateDirectory(UserDataDir);
        File.Copy(Path.Combine(AppContext.BaseDirectory, "personal-print-manager.json"), Path.Combine(ConfigDir, "personal-print-manager.json"));
        File.WriteAllText(Path.Combine(ConfigDir, "personal-print-manager.custom.json"), JsonSerializer.Serialize(new
        {
            System = new { Port, IppPort, LprPort = FreePort() }
        }));

        SystemHost = await RunningService.StartAsync(this, "system", "service");
        UserHost = await RunningService.StartAsync(this, "user", "service");
    }

    public async Task DisposeAsync()
    {
        if (UserHost != null) await UserHost.StopAsync();
        if (SystemHost != null) await SystemHost.StopAsync();
        try { Directory.Delete(Root, true); } catch (IOException) { }
    }

    /// <summary>
    /// The client config the running user service wrote (port, key, certificate).
    /// </summary>
    public ClientAppConfiguration ReadClientConfig() =>
        JsonSerializer.Deserialize<ClientAppConfiguration>(File.ReadAllText(Path.Combine(UserDataDir, "clientConfig.json")),
            new JsonSerializerOptions(JsonSerializerDefaults.Web))!;

    /// <summary>
    /// The end of every log file the program wrote, to show why a start failed.
    /// </summary>
    public string LogTail()
    {
        var text = string.Join("\n", new[] { LogDir, UserDataDir }.Where(Directory.Exists)
            .SelectMany(d => Directory.GetFiles(d, "*.log", SearchOption.AllDirectories))
            .Select(f => f + ":\n" + ReadShared(f)));
        return text.Length > 6000 ? text[^6000..] : text;
    }

    /// <summary>
    /// Runs the program's entry point with the given arguments on the thread pool; returns its exit
    /// code.
    /// </summary>
    public static Task<int> RunAsync(params string[] args) => Task.Run(() => Program.Main(args)).WaitAsync(TimeSpan.FromMinutes(2));

    private static string ReadShared(string path)
    {
        using var reader = new StreamReader(new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite));
        return reader.ReadToEnd();
    }

    private static int FreePort()
    {
        using var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        return ((IPEndPoint)listener.LocalEndpoint).Port;
    }
}

/// <summary>
/// A service run by Program.Main on its own thread; the host it builds is taken from the hosting
/// diagnostic event so that the test can wait for its start and stop it.
/// </summary>
public sealed class RunningService : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object?>>
{
    private readonly TaskCompletionSource<IHost> _built = new(TaskCreationOptions.RunContinuationsAsynchronously);
    private readonly TaskCompletionSource<int> _exited = new(TaskCreationOptions.RunContinuationsAsynchronously);
    private readonly List<IDisposable> _subscriptions = new();
    private Thread? _thread;

    public IHost Host { get; private set; } = null!;

    public static async Task<RunningService> StartAsync(ServiceFixture fixture, params string[] args)
    {
        var service = new RunningService();
        using (DiagnosticListener.AllListeners.Subscribe(service))
        {
            service._thread = new Thread(() =>
            {
                try { service._exited.TrySetResult(Program.Main(args)); }
                catch (Exception ex) { service._exited.TrySetException(ex); }
            }) { IsBackground = true, Name = string.Join(' ', args) };
            service._thread.Start();

            await Task.WhenAny(service._built.Task, service._exited.Task).WaitAsync(TimeSpan.FromMinutes(2));
        }

        if (!service._built.Task.IsCompleted)
        {
            throw new InvalidOperationException($"'{string.Join(' ', args)}' ended before building its host\n{fixture.LogTail()}");
        }

        service.Host = service._built.Task.Result;
        var started = new TaskCompletionSource(TaskCreationOptions.RunContinuationsAsynchronously);
        service.Host.Services.GetRequiredService<IHostApplicationLifetime>().ApplicationStarted.Register(() => started.TrySetResult());
        await Task.WhenAny(started.Task, service._exited.Task).WaitAsync(TimeSpan.FromMinutes(2));
        if (!started.Task.IsCompleted)
        {
            throw new InvalidOperationException($"'{string.Join(' ', args)}' ended before its host started\n{fixture.LogTail()}");
        }

        return service;
    }

    public async Task StopAsync()
    {
        Host.Services.GetRequiredService<IHostApplicationLifetime>().StopApplication();
        await _exited.Task.WaitAsync(TimeSpan.FromSeconds(30));
        _subscriptions.ForEach(s => s.Dispose());
    }

    void IObserver<DiagnosticListener>.OnNext(DiagnosticListener listener)
    {
        if (listener.Name == "Microsoft.Extensions.Hosting")
        {
            lock (_subscriptions) _subscriptions.Add(listener.Subscribe(this));
        }
    }

    void IObserver<KeyValuePair<string, object?>>.OnNext(KeyValuePair<string, object?> value)
    {
        // Only the host built on the service's own thread is the service.
        if (value.Key == "HostBuilt" && value.Value is IHost host && Thread.CurrentThread == _thread)
        {
            _built.TrySetResult(host);
        }
    }

    void IObserver<DiagnosticListener>.OnCompleted() { }
    void IObserver<DiagnosticListener>.OnError(Exception error) { }
    void IObserver<KeyValuePair<string, object?>>.OnCompleted() { }
    void IObserver<KeyValuePair<string, object?>>.OnError(Exception error) { }
}
