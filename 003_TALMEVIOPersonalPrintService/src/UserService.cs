using TALMEVIO.OIDC;
using TALMEVIO.PersonalPrint.Service.Configuration;
using TALMEVIO.PersonalPrint.Service.Cryptography;
using TALMEVIO.PersonalPrint.Service.Hosting;
using TALMEVIO.PersonalPrint.Service.Net;
using TALMEVIO.PersonalPrint.Service.Services.Print.Windows;
using TALMEVIO.Util;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http.Connections;
using Microsoft.AspNetCore.Server.Kestrel.Core;
using Microsoft.AspNetCore.Server.Kestrel.Https;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Serilog;
using System.Globalization;
using System.Runtime.InteropServices;

namespace TALMEVIO.PersonalPrint.Service;

public class UserService
{

    /// <summary>
    /// The mutex object used to determine if an instance of the service is
    /// already running.
    /// </summary>
    private static Mutex? _instanceMutex = null;

    public static void Run(string[] args)
    {
        if (!ShouldRun(args))
        {
            return;
        }

        // If the default printer name has changed set up any required changes.
        WindowsDefaultPrinterNameChangeResult? nameChangeResult = null;

        if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
        {
            nameChangeResult = WindowsDefaultPrinter.CheckForNameChange();
        }

        IConfigurationRoot cfgAndLogBuilder = ReadConfigAndInitLogging(args);
        Serilog.ILogger logger = Log.ForContext(typeof(UserService));

        try
        {
            LogStartupInfo(logger);
            cfgAndLogBuilder.LogEnvironmentDetails<UserService>();

            // The logger only exists after ReadConfigAndInitLogging, so the rename result captured
            // earlier is logged here, before the host runs and blocks.
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows) && nameChangeResult is not null)
            {
                // This needs to be done after build configuration but
                // before running the Host
                WindowsDefaultPrinter.Log(nameChangeResult, logger);
            }
            
            // Build().Run() blocks until the host stops; an OperationCanceledException from
            // shutdown is treated as a normal exit rather than a fatal error.
            CreateHostBuilder(cfgAndLogBuilder, args).Build().Run();
        }
        catch (OperationCanceledException)
        {
            // Exit normally
            return;
        }
        catch (Exception ex)
        {
            logger.Fatal(ex, "Personal Print Service User Service terminated unexpectedly");
        }
        finally
        {
            // Delete the client config to signal other PP client-side components
            // to fail fast instead of connecting to a new (unexpected) User Service
            // instance on this port.
            try
            {
                // Runs on every exit path, including failures while building the host, so
                // companion apps never read a port or key that no longer belongs to a live
                // instance.
                File.Delete(IO.PathHelper.GetPersonalPrintManagerClientConfigPath());
            }
            catch (Exception ex)
            {
                Log.Error(ex, "Failed to remove clientConfig.json");
            }

            Log.CloseAndFlush();
        }
    }

    /// <summary>
    /// Returns false when another instance already holds the named mutex or the check itself fails,
    /// and true on every non-Windows platform.
    /// </summary>
    private static bool ShouldRun(string[] args)
    {
        if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
        {
            return true;
        }

        try
        {
            // Setup the mutex static object if it does not already exist and check if it is
            // owned.
            _instanceMutex = new Mutex(true, "PPM-Mutex-0fafcdf3-2196-4448-911d-07d1cc1506ed", out bool createdNew);
            if (!createdNew)
            {
                // User Service is already running
                Console.WriteLine("Exiting immediately because the application is already running");
                return false;
            }
        }
        catch (Exception ex)
        {
            // Logging is not set up yet at this point, so it is initialised here only to record
            // the failure and flush it before exiting.
            ReadConfigAndInitLogging(args);
            Log.Fatal(ex, "Failed to check for existing service instance");
            Log.CloseAndFlush();
            return false;
        }

        return true;
    }
    
    /// <summary>
    /// Configuration needed for bootstrapping the host (including the sources such as env, AKV, args)
    /// is read, and then the logging is set up so that information can be written
    /// via the logger as soon as available. As far as the host is concerned, it cannot
    /// exist without the ability to log, so booting is a phantom operation.
    /// </summary>
    private static IConfigurationRoot ReadConfigAndInitLogging(string[] args)
    {
        // The configuration is built once here, and the User:Logging section drives the Serilog
        // setup before any host exists.
        IConfigurationRoot config = ServiceHost.BuildConfiguration(args, ServiceLevel.User).Build();
        ServiceHost.SetupLogging<UserServiceStartup>(config.GetSection($"{nameof(ServiceLevel.User)}:Logging"), null);
        return config;
    }

    private static IHostBuilder CreateHostBuilder(IConfiguration config, string[] args)
    {
        // The port is chosen once and shared by the client config file and the Kestrel listener,
        // so both always carry the same number.
        int portNumber = TcpPortHelper.GetFreePortNumber();
        string configFilePath = IO.PathHelper.GetPersonalPrintManagerClientConfigPath();

        UserServiceConfig userConfig = new();
        ConfigurationBinder.Bind(config, ServiceLevel.User.ToString(), userConfig);

        // The certificate is obtained only when TLS is enabled; cert stays null otherwise and is
        // used again below for the PEM and for Kestrel.
        var cert = userConfig.EnableUserIPCOverTLS ? ServiceCertificateManager.EnsureUserServiceCertificateConfigured(TimeProvider.System) : null;

        // Construct the client config paths
        Directory.CreateDirectory(new FileInfo(configFilePath).DirectoryName ?? throw new InvalidDataException("Invalid client config path"));
        // A fresh key is generated on each start, so a client config left by an earlier instance
        // will not match this one.
        ClientAppConfiguration clientConfig = new()
        {
            UserServicePort = portNumber,
            Key = Areas.User.IPC.UserServiceAccessTokenProvider.GenerateKey(),
            UserServicePid = Environment.ProcessId
        };

        if (userConfig.EnableUserIPCOverTLS)
        {
            // The public certificate is PEM text encoded as UTF-8 and then Base64, so it fits a
            // single JSON string value.
            clientConfig.Cert = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes((cert ?? throw new InvalidOperationException("Invalid certificate state when EnableUserIPCOverTLS is true")).ToPublicPem()));
        }

        Log.ForContext(typeof(UserService))
            .ForContext("port", portNumber)
            .ForContext("path", configFilePath)
            .Information("Generating config file");

        // The file is written before the host is built and started, so it can name a port before
        // anything is listening on it.
        File.WriteAllText(configFilePath, System.Text.Json.JsonSerializer.Serialize(clientConfig, options: new()
        {
            PropertyNamingPolicy = System.Text.Json.JsonNamingPolicy.CamelCase
        }));

        return ServiceHost.CreateBuilder(config, args)
            .ConfigureWebHost(webHostBuilder =>
            {
                webHostBuilder.UseKestrel((builderContext, options) =>
                {
                    if (userConfig.EnableUserIPCOverTLS)
                    {
                        // SslProtocols.None leaves the TLS version choice to the operating system
                        // rather than fixing one here.
                        options.ConfigureHttpsDefaults(httpsOptions => httpsOptions.SslProtocols = System.Security.Authentication.SslProtocols.None);
                    }

                    // Apply settings from configuration
                    options.Configure(builderContext.Configuration.GetSection("Kestrel"));

                    Log.ForContext(typeof(UserService)).ForContext("port", portNumber).Information("Configuring Kestrel localhost port");
                    // Listening on localhost only keeps the port reachable from this machine
                    // alone.
                    options.ListenLocalhost(portNumber, listenOptions =>
                    {
                        Version osVer = RuntimeInformationHelper.OsVersion;

                        // HTTP/2 causes problems for non .NET clients on legacy Windows versions
                        // Force HTTP/1.1 as a result.
                        // https://github.com/dotnet/aspnetcore/issues/51157
                        // https://learn.microsoft.com/en-us/dotnet/core/compatibility/core-libraries/8.0/http2-http3-support-on-windows-7
                        // https://learn.microsoft.com/en-us/dotnet/api/system.runtime.interopservices.osplatform?view=net-7.0#windows
                        if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows) && osVer.Major == 6 && osVer.Minor > 1)
                        {
                            Log.ForContext(typeof(UserService)).ForContext("version", osVer).Information("Forcing HTTP/1 due to Windows version");
                            listenOptions.Protocols = HttpProtocols.Http1;
                        }
                        
                        if (userConfig.EnableUserIPCOverTLS)
                        {
                            listenOptions.UseHttps(connectionOptions => connectionOptions.ServerCertificate = cert);
                        }
                    });
                });
                webHostBuilder.UseStartup<UserServiceStartup>();
            })
            .ConfigureServices(svcs =>
            {
                // Registers the exact instance written to disk, so services in the host see the
                // same port, key and certificate the file holds.
                svcs.AddSingleton<Microsoft.Extensions.Options.IOptionsMonitor<ClientAppConfiguration>>(
                    new OptionsMonitorWrapper<ClientAppConfiguration>(clientConfig));
            });
    }

    private static void LogStartupInfo(Serilog.ILogger logger) =>
        logger.ForContext("userName", Environment.UserName)
            .ForContext("localTime", TimeProvider.System.GetLocalNow().ToString("o"))
            .ForContext("culture", CultureInfo.CurrentUICulture.Name)
            .Information("Starting the Personal Print User Service");
}
