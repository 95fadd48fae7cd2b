/*
 * Starts the system-level print service by building configuration for the system service level,
 * setting up Serilog from it, and then building and running a generic host that runs Kestrel with
 * SystemServiceStartup. The same configuration object drives logging and is passed into the host
 * builder, so logging is ready before the host exists and can record a failed build. Kestrel
 * listens on localhost only, on two ports read from the "System" section: an HTTPS port for
 * general requests and a plain port for IPP. Under the Windows service manager, a custom host
 * lifetime and a session notifier are also registered.
 */
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Security.Authentication;
using System.Security.Cryptography;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Server.Kestrel.Core;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Configuration.UserSecrets;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.AspNetCore.Authentication.Negotiate;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http.Connections;
using Microsoft.AspNetCore.Localization;
using Microsoft.IdentityModel.JsonWebTokens;
using Microsoft.IdentityModel.Protocols;
using Microsoft.IdentityModel.Protocols.OpenIdConnect;
using Microsoft.IdentityModel.Tokens;
using Serilog;
using TALMEVIO.PersonalPrint.Service.Configuration;
using TALMEVIO.PersonalPrint.Service.Cryptography;
using TALMEVIO.PersonalPrint.Service.Http;
using TALMEVIO.PersonalPrint.Service.Hosting;
using TALMEVIO.PersonalPrint.Service.Services.Capabilities;
using TALMEVIO.PersonalPrint.Service.Services.Print.Submitters;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.DSR;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Hubs;
using TALMEVIO.PersonalPrint.Service.Logging;
using TALMEVIO.PersonalPrint.Service.Services.Print.IPP;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Gateway;
using TALMEVIO.PersonalPrint.Service.Services.IPP;
using TALMEVIO.PersonalPrint.Service.Services.Session;
using WindowsServiceHelpers = Microsoft.Extensions.Hosting.WindowsServices.WindowsServiceHelpers;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Controllers;
using System;
using TALMEVIO.PersonalPrint.Service.Security;
using TALMEVIO.PersonalPrint.Service.IO;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Audit;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.LPR;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Policy;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Drivers;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Spool;
using TALMEVIO.PersonalPrint.Service.Services.VPSX;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.PrintJobs;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Printers;
using TALMEVIO.PersonalPrint.Service.Models.Print.Policy;


namespace TALMEVIO.PersonalPrint.Service;

public class SystemService
{
    /// <summary>
    /// Blocks until the host shuts down. Inside the try block, a cancellation is ignored and any
    /// other exception is logged as fatal and not rethrown, so a failed host build or run returns
    /// normally to the caller.
    /// </summary>
    public static void Run(string[] args)
    {
        if (WindowsServiceHelpers.IsWindowsService())
        {
            // The service control manager starts services with the Windows system folder as the
            // working directory. Switching to the executable's folder makes relative paths resolve
            // beside the service binary. This line throws before logging is set up if the process
            // path has no directory.
            Directory.SetCurrentDirectory(Path.GetDirectoryName(Environment.ProcessPath) ?? throw new InvalidOperationException("Unable to resolve the directory of the service executable"));
        }

        // Configuration is built here, ahead of the host, so the logging section can be read
        // before the host and its own configuration pipeline exist.
        var builder = ServiceHost.BuildConfiguration(args, ServiceLevel.System);

        var config = builder.Build();

        ServiceHost.SetupLogging<SystemServiceStartup>(
            config.GetSection("System:Logging"),
            AppDomain.CurrentDomain.FriendlyName);

        try
        {
            config.LogEnvironmentDetails<SystemService>();
            CreateHostBuilder(config, args).Build().Run();
        }
        catch (OperationCanceledException)
        {
            // This will occur when running under a windows service and the service is stopped. We can safely
            // ignore this exception since it is expected.
        }
        catch (Exception ex)
        {
            Log.Fatal(ex, "The Personal Print System Service terminated unexpectedly");
        }
        finally
        {
            // Flush buffered log messages when shutting down either gracefully or forcefully.
            // See https://github.com/serilog/serilog-aspnetcore#two-stage-initialization for rationale.
            Log.CloseAndFlush();
        }
    }

    private static IHostBuilder CreateHostBuilder(IConfiguration config, string[] args)
    {
        // ServiceHost.ConfigureBuilder receives the default builder together with the prebuilt
        // configuration and the arguments, and the chained calls below extend what it returns.
        return ServiceHost.ConfigureBuilder(Host.CreateDefaultBuilder(args), config, args)
            .ConfigureHostConfiguration(configHost =>
            {
                configHost.AddInMemoryCollection(new Dictionary<string, string>
                {
                    { "DOTNET_APPLICATIONNAME", "LRSPPS" } // To be overridden by appsettings.json
                });

            })
            .ConfigureWebHostDefaults(webBuilder
            => webBuilder
                .UseKestrel((builderContext, options) =>
                {
                    // SslProtocols.None lets the operating system pick the TLS versions rather
                    // than fixing them in code, for every HTTPS endpoint configured on these
                    // options.
                    options.ConfigureHttpsDefaults(httpsOptions => httpsOptions.SslProtocols = SslProtocols.None);

                    // The certificate is resolved once, while Kestrel is configured, and is then
                    // served on the general HTTPS port below.
                    var cert = builderContext.Configuration.EnsureSystemServiceCertificateConfigured(TimeProvider.System);

                    var serviceConfig = new SystemServiceConfig();
                    // Port and IppPort come from the "System" section, and a missing key keeps
                    // SystemServiceConfig's default value.
                    builderContext.Configuration.Bind("System", serviceConfig);

                    options.ListenLocalhost(serviceConfig.Port, listenOptions =>
                        {
                            var osVersion = TALMEVIO.Util.RuntimeInformationHelper.OsVersion;
                            // Windows 8, 8.1 and Server 2012 report major version 6 with minor
                            // version 2 or 3, so they are pinned to HTTP/1.1. For example, 6.3
                            // takes this branch, while 10.0 keeps Kestrel's default protocol set.
                            if (System.Runtime.InteropServices.RuntimeInformation.IsOSPlatform(System.Runtime.InteropServices.OSPlatform.Windows)
                                // Must be on Windows 10 or on Server 2022+ to support http/2
                                && osVersion.Major == 6
                                && osVersion.Minor > 1)
                            {
                                Log.ForContext(typeof(SystemService))
                                    .ForContext("version", osVersion)
                                    .Information("Forcing HTTP/1 due to Windows version");
                                listenOptions.Protocols = HttpProtocols.Http1;
                            }
                            listenOptions.UseHttps(connectionOptions => connectionOptions.ServerCertificate = cert);
                        });
                    Serilog.Log.ForContext(typeof(SystemService))
                        .ForContext("port", serviceConfig.Port)
                        .Information("Listening on port for general HTTPS requests");

                    // This endpoint has no UseHttps call, so IPP requests arrive as plain HTTP on
                    // localhost with Kestrel's default protocols.
                    options.ListenLocalhost(serviceConfig.IppPort);
                    Serilog.Log.ForContext(typeof(SystemService))
                        .ForContext("ippPort", serviceConfig.IppPort)
                        .Information("Listening on port for IPP requests");

                })
                .UseStartup<SystemServiceStartup>())

        .ConfigureServices(services =>
            {
                // Outside the Windows service manager, for example in a console or systemd run,
                // the default host lifetime stays in place and no session notifier is registered.
                if (WindowsServiceHelpers.IsWindowsService())
                {
                    services.AddSingleton<IHostLifetime, PersonalPrintServiceLifetime>();

                    // Add our notifier so the service may notify the system tray whenever a user logs out or
                    // switches users so that the tray may terminate or change the user service. 
                    services.AddTransient<IWindowsServiceSessionNotifier, WindowsServiceSessionNotifier>();
                }
            })
            .UseSystemd();
    }
}
