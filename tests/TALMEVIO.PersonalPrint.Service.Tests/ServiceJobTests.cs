using System.IO.Compression;
using System.Net;
using System.Reflection;
using System.Security.Claims;
using System.ServiceProcess;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.AspNetCore.SignalR;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;
using Microsoft.Extensions.Options;
using TALMEVIO.Cups;
using TALMEVIO.Gateway.API.Models.Notifications;
using TALMEVIO.Gateway.API.Models.PrintServer.VSPA;
using TALMEVIO.Gateway.API.Models.UserProfile;
using TALMEVIO.IPP;
using TALMEVIO.IPP.Standard;
using TALMEVIO.OIDC.Core.Authentication;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Gateway;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Gateway.Notifications;
using TALMEVIO.PersonalPrint.Service.Areas.User.IPC;
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.Print;
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.SystemService;
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.VSPA;
using TALMEVIO.PersonalPrint.Service.Configuration;
using TALMEVIO.PersonalPrint.Service.Configuration.Auth;
using TALMEVIO.PersonalPrint.Service.Cryptography;
using TALMEVIO.PersonalPrint.Service.Hosting;
using TALMEVIO.PersonalPrint.Service.Models.Gateway;
using TALMEVIO.PersonalPrint.Service.Models.Print;
using TALMEVIO.PersonalPrint.Service.Models.Sys;
using TALMEVIO.PersonalPrint.Service.Services.VSPA;
using TALMEVIO.Security;
using TALMEVIO.Stubs;
using TALMEVIO.Stubs.PrintServer;

namespace TALMEVIO.PersonalPrint.Service.Tests;

/// <summary>
/// The jobs of the program as a user runs them: both services started by `system service` and
/// `user service`, the commands run through Program.Main, and the clients the program itself uses.
/// </summary>
[Collection(ServiceCollection.Name)]
public class ServiceJobTests(ServiceFixture fixture)
{
    [Fact]
    public async Task SystemService_AnswersStatus_AndServesItsIppPort()
    {
        using var client = CommandLineHost.CreateDefaultBuilder(new LocalCommandLineContext(new LoggerFactory())).Build();
        var status = await client.Services.GetRequiredService<ISystemServiceIpc>().GetStatusAsync(CancellationToken.None);

        Assert.True(status.Running);
        Assert.Equal(Runtime.VersionHelper.ShortVersionString, status.Version);

        using var ipp = new IPPClient();
        var printer = await ipp.GetPrinterAttributes(new GetPrinterAttributesRequest(
            new Uri($"ipp://127.0.0.1:{fixture.IppPort}/ipp/cups/127.0.0.1/NOSUCHPRINTER")));
        Assert.Equal(StatusCode.ClientErrorNotFound, printer.StatusCode);
    }

    [Fact]
    public async Task UserService_ServesPagesToAnAuthenticatedBrowser()
    {
        using var client = CommandLineHost.CreateUserServiceClientBuilder(new LocalCommandLineContext(new LoggerFactory())).Build();
        var baseUri = client.Services.GetRequiredService<IUserServiceUrlProvider>().BlazorUri;
        var http = client.Services.GetRequiredService<IHttpClientFactory>().CreateClient(nameof(IUserServiceClient));

        using var anonymous = new HttpClient(new HttpClientHandler { ServerCertificateCustomValidationCallback = (_, _, _, _) => true });
        Assert.False((await anonymous.GetAsync(new Uri(baseUri, "/config"))).IsSuccessStatusCode);

        // The host page hands each route to the App component over the Blazor circuit.
        foreach (var path in new[] { "/config", "/dashboard/printers", "/error" })
        {
            using var response = await http.GetAsync(new Uri(baseUri, path));
            var page = await response.Content.ReadAsStringAsync();
            Assert.True(response.IsSuccessStatusCode, $"{path}: {(int)response.StatusCode}\n{page}");
            Assert.Contains("<!--Blazor:", page);
            Assert.Contains("_framework/blazor.server.js", page);
        }
    }

    [Fact]
    public async Task ProfileDelegates_ShowADelegateThatHasNoDisplayName()
    {
        var profile = new Models.User.UserProfileData();
        profile.Profile.Delegate = new UserDelegateProfile { DelegateMode = UserDelegateMode.Always };
        profile.Profile.Delegates = new List<UserDelegateEntry>
        {
            new() { Identifier = "carol" },
            new() { Identifier = "dave", DisplayName = "Dave" },
            new() { Identifier = "bob", DisplayName = "Bob" }
        };
        await using var scope = fixture.UserHost.Host.Services.CreateAsyncScope();
        // The page holds a form, whose action the renderer takes from the navigation manager.
        ((IHostEnvironmentNavigationManager)scope.ServiceProvider.GetRequiredService<NavigationManager>())
            .Initialize("https://localhost/", "https://localhost/dashboard/profile");
        await using var renderer = new HtmlRenderer(scope.ServiceProvider, scope.ServiceProvider.GetRequiredService<ILoggerFactory>());
        var parameters = ParameterView.FromDictionary(new Dictionary<string, object?> { ["Profile"] = profile });

        var html = await renderer.Dispatcher.InvokeAsync(async () =>
            (await renderer.RenderComponentAsync<Pages.Dashboard.ProfileDelegates>(parameters)).ToHtmlString());

        Assert.Contains("Bob", html);
        Assert.Equal(new[] { "carol", "bob", "dave" }, profile.Profile.Delegates.Select(d => d.Identifier));
    }

    [Fact]
    public async Task SystemPrinterAddAndRemove_InstallIntoLocalCups()
    {
        var settings = new StubSettings();
        var name = "PPMT" + Guid.NewGuid().ToString("N")[..6].ToUpperInvariant();
        settings.PrintServer.Printers.Add(new StubPrinterSettings { Name = name, LongName = "Service test printer", Location = "Test lab" });
        await using var printServer = await StartPrintServerAsync(settings);
        var uri = new PrintServerState(settings).IppUrl(name);
        var cups = new LocalCupsInterface();
        var local = name + ".127.0.0.1";

        try
        {
            Assert.Equal(0, await ServiceFixture.RunAsync("system", "printer", "add", uri));

            var destination = Assert.Single(await cups.GetDestinationsAsync(), d => d.Name == local);
            var deviceUri = destination.Options["device-uri"];
            Assert.StartsWith($"http://127.0.0.1:{fixture.IppPort}/ipp/cups/", deviceUri);
            Assert.Equal("Test lab", destination.Options["printer-location"]);

            // CUPS reaches the installed printer at the system service's IPP port.
            using var ipp = new IPPClient();
            var attributes = await ipp.GetPrinterAttributes(new GetPrinterAttributesRequest(new Uri(deviceUri)));
            Assert.Equal(StatusCode.Ok, attributes.StatusCode);
            Assert.Equal(name, attributes.Printer.Name);

            Assert.Equal(0, await ServiceFixture.RunAsync("system", "printer", "remove", uri));
            Assert.DoesNotContain(await cups.GetDestinationsAsync(), d => d.Name == local);
        }
        finally
        {
            if ((await cups.GetDestinationsAsync()).Any(d => d.Name == local))
            {
                await cups.DeleteDestinationAsync(local);
            }
        }
    }

    [Fact]
    public async Task JobCache_ReleasesAWaitingRun_WhenTheJobIsUnregistered()
    {
        var cache = fixture.UserHost.Host.Services.GetRequiredService<IJobCache>();
        var job = new ManagedJob { Id = new ManagedJobId("127.0.0.1", "PQ", "JC" + Guid.NewGuid().ToString("N")[..8]) };
        Assert.True(await cache.RegisterJobAsync(job));
        var locked = new TaskCompletionSource();
        var release = new TaskCompletionSource();
        var first = cache.RunInLockAsync(job, async (_, _) => { locked.SetResult(); await release.Task; return "first"; });
        await locked.Task;

        // A retry waits for the lock while the job is finished and unregistered.
        var waiting = cache.RunInLockAsync(job, (_, _) => Task.FromResult("second"));
        await cache.UnregisterJobAsync(job);

        await Assert.ThrowsAnyAsync<OperationCanceledException>(() => waiting.WaitAsync(TimeSpan.FromSeconds(10)));
        release.SetResult();
        Assert.Equal("first", await first);
    }

    [Fact]
    public async Task DiagBuildSupportPayload_WritesZipWithLogsAndDiagnostics()
    {
        var zip = Path.Combine(fixture.Root, "payload.zip");

        Assert.Equal(0, await ServiceFixture.RunAsync("diag", "buildSupportPayload", "-f", zip));

        using var archive = ZipFile.OpenRead(zip);
        var entries = archive.Entries.Select(e => e.FullName).ToList();
        Assert.Contains("system-service-diagnostics.json", entries);
        Assert.Contains("personal-print-manager.effective-config.json", entries);
        Assert.Contains("os.json", entries);
        Assert.Contains(entries, e => e.StartsWith("logs/personal-print-system-service-") && e.EndsWith(".log"));
    }

    [Fact]
    public async Task Version_PrintsTheFullVersionString()
    {
        var full = typeof(Program).Assembly.GetCustomAttribute<AssemblyInformationalVersionAttribute>()!.InformationalVersion;
        var output = await CaptureConsoleAsync(() => ServiceFixture.RunAsync("--version"));

        Assert.Contains(full, output);
    }

    [Theory]
    [InlineData("system printer add", "Missing required 'uri' argument")]
    [InlineData("system printer add not-a-uri", "Invalid 'uri' value")]
    [InlineData("system printer add ipp://127.0.0.1:1/NOSUCHPRINTER", "Failed to install printer")]
    [InlineData("system printer", "Usage: TALMEVIO.PersonalPrint.Service system [options] [command]")]
    [InlineData("", "Usage: TALMEVIO.PersonalPrint.Service [options] [command]")]
    public async Task Commands_FailWithExitCodeOne(string commandLine, string message)
    {
        var output = await CaptureConsoleAsync(() => ServiceFixture.RunAsync(commandLine.Split(' ', StringSplitOptions.RemoveEmptyEntries)), 1);

        Assert.Contains(message, output);
    }

    [Fact]
    public async Task UnknownCommand_IsAParsingError()
    {
        await Assert.ThrowsAsync<Microsoft.Extensions.CommandLineUtils.CommandParsingException>(() => ServiceFixture.RunAsync("system", "nosuchcommand"));
    }

    [Fact]
    public void UserServiceReconnect_MovesItsSessionToTheNewConnection()
    {
        var tracker = new Areas.Sys.Hubs.UserServiceTracker();
        tracker.RegisterOrUpdate(new HubCaller("old"), new UserServiceSessionInfo { SessionId = "1" });
        tracker.RegisterOrUpdate(new HubCaller("new"), new UserServiceSessionInfo { SessionId = "1" });

        // Jobs carry the new connection's token, and the old connection's late disconnect keeps the session.
        Assert.True(tracker.IsConnectionIdStillValid("new"));
        Assert.Null(tracker.Unregister(new HubCaller("old")));
        Assert.True(tracker.TryGetSession("1", out _));
    }

    [Fact]
    public async Task StoredGatewayRegistration_IsReturnedAsTheUserClientPair()
    {
        var stored = new GatewayClientConfig
        {
            SystemClientConfig = { ClientId = "system", ClientSecret = "system-secret" },
            UserClientConfig = { ClientId = "user", ClientSecret = "user-secret" }
        };
        var config = new AuthenticationConfig { Login = { AuthenticationMethod = AuthenticationMethod.Gateway } };
        var service = new GatewayRegistrationService(Options.Create(config), new StoredRegistration(stored), null!, new StoredRegistration(stored),
            fixture.SystemHost.Host.Services.GetRequiredService<IOptionsMonitor<GatewayNotificationsConfiguration>>(), NullLogger<GatewayRegistrationService>.Instance);

        var result = await service.RegisterServiceAsync(null!);

        Assert.True(result.Success);
        Assert.Equal(("user", "user-secret"), (result.ClientId, result.ClientSecret));
    }

    [Fact]
    public async Task EomNotificationMonitor_ConnectsNoClient_WhenAnotherTransportIsSelected()
    {
        var log = new List<string>();
        var monitor = EomMonitor(new(new() { Transport = NotificationServiceTransport.SignalR, ConnectionString = EomConnectionString() }), log);

        await monitor.StartAsync(default);
        await monitor.ExecuteTask!;
        await monitor.StopAsync(default);

        Assert.DoesNotContain("Creating new EOM Notification Service connection", log);
    }

    [Fact]
    public async Task EomNotificationMonitor_ConnectsAgain_WhenTheTransportIsSwitchedBack()
    {
        var log = new List<string>();
        var eom = new GatewayNotificationsConfiguration { Transport = NotificationServiceTransport.EomNotificationService, ConnectionString = EomConnectionString() };
        var config = new Monitor<GatewayNotificationsConfiguration>(eom);
        var monitor = EomMonitor(config, log);
        await monitor.StartAsync(default);
        await monitor.ExecuteTask!;

        config.Change(new() { Transport = NotificationServiceTransport.SignalR, ConnectionString = eom.ConnectionString });
        config.Change(eom);
        await monitor.StopAsync(default);

        Assert.Equal(2, log.Count(line => line == "Creating new EOM Notification Service connection"));
    }

    /// <summary>
    /// Not async: xunit then waits for the change handler and reports what it throws.
    /// </summary>
    [Fact]
    public void EomNotificationMonitor_ConfigChangeAfterStop_DoesNotThrow()
    {
        var config = new Monitor<GatewayNotificationsConfiguration>(new());
        var monitor = EomMonitor(config, []);
        monitor.StartAsync(default).GetAwaiter().GetResult();
        monitor.ExecuteTask!.GetAwaiter().GetResult();
        monitor.StopAsync(default).GetAwaiter().GetResult();

        config.Change(new());
    }

    /// <summary>
    /// Not async: xunit then waits for the event handler and reports what it throws.
    /// </summary>
    [Fact]
    public void VspaConnectionManager_SessionLookupFailureOnUnlock_DoesNotThrow()
    {
        var events = new SystemServiceEventSource();
        var manager = new VspaConnectionManager(new PersistentAuthenticationStateProvider([], NullLogger<PersistentAuthenticationStateProvider>.Instance, null!),
            null!, new UnreachableSessionSource(), events, new Monitor<VspaConfiguration>(new() { Operation = VspaOperation.Automatic }),
            new Monitor<LoginConfiguration>(new() { AuthenticationMethod = AuthenticationMethod.Gateway }), NullLogger<VspaConnectionManager>.Instance);
        manager.StartAsync(default).GetAwaiter().GetResult();

        events.NotifySessionChanged(new SessionChangedEvent { Reason = SessionChangeReason.SessionUnlock });
    }

    private sealed class UnreachableSessionSource : IVspaSessionSource
    {
        public Task<VspaSession?> GetSessionInfoAsync(bool forceRefresh = false) => Task.FromException<VspaSession?>(new HttpRequestException("unreachable"));
    }

    private EomNotificationServiceMonitor EomMonitor(Monitor<GatewayNotificationsConfiguration> config, List<string> log) =>
        new(config, new StoredRegistration(new GatewayClientConfig()), fixture.SystemHost.Host.Services.GetRequiredService<IServiceScopeFactory>(),
            new LogLines<EomNotificationServiceMonitor>(log), new ConfigurationBuilder().Build());

    private static string EomConnectionString() =>
        ServiceCertificateHelper.GetSystemServiceCertificate()!.EncryptStringInBase64("HostName=hub;DeviceId=device;SharedAccessKey=key");

    private sealed class Monitor<T>(T value) : IOptionsMonitor<T>
    {
        private Action<T, string?>? _listener;
        public T CurrentValue { get; private set; } = value;
        public T Get(string? name) => CurrentValue;
        public IDisposable? OnChange(Action<T, string?> listener) { _listener = listener; return null; }
        public void Change(T value) => _listener!(CurrentValue = value, null);
    }

    private sealed class LogLines<T>(List<string> lines) : ILogger<T>
    {
        public IDisposable? BeginScope<TState>(TState state) where TState : notnull => null;
        public bool IsEnabled(LogLevel logLevel) => true;
        public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception? exception, Func<TState, Exception?, string> formatter) =>
            lines.Add(formatter(state, exception));
    }

    private sealed class StoredRegistration(GatewayClientConfig config) : IGatewayClientConfigProvider, IGatewayAppConfigurationUpdater
    {
        public event EventHandler<GatewayClientConfigChangedEventArgs>? ClientConfigurationChanged { add { } remove { } }
        public Task<GatewayClientConfig> GetClientConfigAsync() => Task.FromResult(config);
        public Task SetClientConfigAsync(GatewayClientConfig config) => Task.CompletedTask;
        public Task<GatewayApplicationConfiguration?> UpdateAppConfigAsync(bool ensureNotificationsRegistered = false, bool forceUpdate = false, CancellationToken cancellationToken = default) =>
            Task.FromResult<GatewayApplicationConfiguration?>(null);
    }

    private sealed class HubCaller(string connectionId) : HubCallerContext
    {
        public override string ConnectionId => connectionId;
        public override string? UserIdentifier => null;
        public override ClaimsPrincipal? User => null;
        public override IDictionary<object, object?> Items { get; } = new Dictionary<object, object?>();
        public override IFeatureCollection Features { get; } = new FeatureCollection();
        public override CancellationToken ConnectionAborted => CancellationToken.None;
        public override void Abort() { }
    }

    private static async Task<string> CaptureConsoleAsync(Func<Task<int>> run, int exitCode = 0)
    {
        var original = Console.Out;
        var writer = new StringWriter();
        Console.SetOut(writer);
        try
        {
            Assert.Equal(exitCode, await run());
        }
        finally
        {
            Console.SetOut(original);
        }
        return writer.ToString();
    }

    /// <summary>
    /// The print server stand-in's IPP endpoint on a free loopback port.
    /// </summary>
    internal static async Task<WebApplication> StartPrintServerAsync(StubSettings settings)
    {
        var builder = WebApplication.CreateSlimBuilder();
        builder.WebHost.UseKestrel(k => k.Listen(IPAddress.Loopback, 0));
        builder.Services.AddSingleton(settings).AddSingleton<PrintServerState>().AddSingleton<IppEndpoint>();
        var app = builder.Build();
        app.MapPost("/{**path}", (HttpContext context) => context.RequestServices.GetRequiredService<IppEndpoint>().HandleAsync(context));
        await app.StartAsync();
        settings.PrintServer.HttpPort = new Uri(app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>()!.Addresses.First()).Port;
        return app;
    }
}
