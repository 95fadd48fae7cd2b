/*
 * Builds the service's host and its configuration. BuildConfiguration layers configuration sources
 * in a fixed order and returns the builder unbuilt. Callers build it and pass the result to
 * CreateBuilder or ConfigureBuilder, which set the content root, add that configuration and
 * install host filtering and Serilog. SetupLogging hands a configuration section to a separate
 * logging builder.
 */
using TALMEVIO.PersonalPrint.Service.Configuration;
using TALMEVIO.PersonalPrint.Service.IO;
using TALMEVIO.PersonalPrint.Service.Logging;
using TALMEVIO.PersonalPrint.Service.StartupFilters;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.HostFiltering;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.FileProviders;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Options;
using Serilog;
using System;
using System.IO;
using System.Runtime.InteropServices;
using static TALMEVIO.PersonalPrint.Service.IO.PathHelper;
namespace TALMEVIO.PersonalPrint.Service.Hosting;

public static class ServiceHost
{
    /// <summary>
    /// Separator for the semicolon-separated AllowedHosts setting.
    /// </summary>
    private static readonly char[] separator = [';'];
    public static IHostBuilder CreateBuilder(IConfiguration config, string[] args)
    {
        return ConfigureBuilder(Host.CreateDefaultBuilder(), config, args);
    }

    public static IHostBuilder ConfigureBuilder(this IHostBuilder builder, IConfiguration config, string[] args)
    {
        // Development mode means only an ASPNETCORE_ENVIRONMENT value of Development, compared
        // without case; it selects the content root.
        var isDev = "Development".Equals(
            Environment.GetEnvironmentVariable("ASPNETCORE_ENVIRONMENT"),
            StringComparison.OrdinalIgnoreCase
        );

        var contentRoot = GetInstallDir(isDev);

        builder.UseContentRoot(contentRoot).ConfigureWebHost(webHostBuild =>
        {
            if (args != null)
            {
                // Command-line arguments are applied as web host configuration.
                webHostBuild.UseConfiguration(new ConfigurationBuilder().AddCommandLine(args).Build());
            }
        }).ConfigureAppConfiguration((_, appConfig) =>
        {
            appConfig.AddConfiguration(config);
        }).ConfigureServices((hostingContext, services) =>
        {
            services.PostConfigure<HostFilteringOptions>(options =>
            {
                // PostConfigure runs after every other configuration of these options, so this
                // applies only when nothing else supplied hosts. A blank or missing setting falls
                // back to *, which allows any host.
                if (options.AllowedHosts.Count == 0)
                {
                    // "AllowedHosts": "localhost;127.0.0.1;[::1]"
                    var hosts = hostingContext.Configuration["AllowedHosts"]?.Split(separator, StringSplitOptions.RemoveEmptyEntries);
                    // Fall back to "*" to disable.
                    options.AllowedHosts = (hosts != null && hosts.Length != 0) ? hosts : ["*"];
                }
            });

            // Change notification
            services.AddSingleton<IOptionsChangeTokenSource<HostFilteringOptions>>(
                new ConfigurationChangeTokenSource<HostFilteringOptions>(hostingContext.Configuration));

            services.AddTransient<IStartupFilter, HostFilteringStartupFilter>();
        }).UseDefaultServiceProvider((context, options) =>
        {
            // Scope validation runs only in Development, as decided by the hosting environment
            // rather than by the variable checked above.
            options.ValidateScopes = context.HostingEnvironment.IsDevelopment();
        });

        builder.UseSerilog();

        return builder;
    }

    public static IConfigurationBuilder BuildConfiguration(string[] args, ServiceLevel serviceLevel)
    {
        var logger = Log.ForContext(typeof(ServiceHost));

        // Sources added later override earlier ones, so the order below sets precedence. It runs:
        // defaults, the required base file, the Linux custom file, the user-root files, the
        // environment file, user secrets in Development, command-line arguments, and finally
        // forced overrides that beat everything.
        var builder = new ConfigurationBuilder()
            .AddInMemoryCollection(Defaults.ConfigurationDefaults);

        var aspNetCoreEnvironment = Environment.GetEnvironmentVariable("ASPNETCORE_ENVIRONMENT");
        var isDev = "Development".Equals(
            aspNetCoreEnvironment,
            StringComparison.OrdinalIgnoreCase
        );
        var basePath = GetConfigBasePath(isDev);
        var userRootPath = GetPersonalPrintManagerCommonApplicationDataPath();

        logger
            .ForContext("basePath", basePath)
            .Information("Determined application base path");

        // This file is not optional, so building the configuration throws if it is missing from
        // the base path.
        builder.SetBasePath(basePath)
            .AddJsonFile("personal-print-manager.json", optional: false, reloadOnChange: true);

        if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
        {
            var linuxCustomConfigPath = GetLinuxCustomConfigPath();
            logger.Information("Custom Config Path: {LinuxCustomConfigPath}", linuxCustomConfigPath);

            builder.AddJsonFile(linuxCustomConfigPath, optional: true, reloadOnChange: true);
        }

        logger
            .ForContext("applicationRoot", userRootPath)
            .Information("Determined application root");

        // The directory is checked only once, here. If it does not exist yet, none of its files
        // are added or watched for changes.
        if (Directory.Exists(userRootPath))
        {
            var userRootProvider = new PhysicalFileProvider(userRootPath);
            // On Linux, the custom configuration comes from the path added above, so the user-root
            // copy is skipped.
            if (!RuntimeInformation.IsOSPlatform(OSPlatform.Linux))
            {
                builder.AddJsonFile(userRootProvider, Constants.CustomConfigurationFileName, optional: true, reloadOnChange: true);
            }

            builder.AddJsonFile(userRootProvider, Constants.SecretsConfigurationFileName, optional: true, reloadOnChange: true);
            builder.AddJsonFile(userRootProvider, Constants.GatewayConfigurationFileName, optional: true, reloadOnChange: true);
        }

        if (!string.IsNullOrEmpty(aspNetCoreEnvironment))
        {
            // This file is added after the user-root files, so environment settings override the
            // secrets and gateway files.
            builder.AddJsonFile(
                GetConfigFileName(aspNetCoreEnvironment),
                optional: true, reloadOnChange: true
            );
        }

        if (isDev)
        {
            builder.AddUserSecrets(System.Reflection.Assembly.GetEntryAssembly() ?? throw new InvalidOperationException("Unable to resolve entry assembly"), optional: true);
        }

        if (args != null)
        {
            builder.AddCommandLine(args);
        }

        // Added last so that these values win over every other source.
        builder.AddInMemoryCollection(Defaults.ConfigurationForcedOverrides);
        builder.SetServiceLevel(serviceLevel);

        return builder;
    }

    public static void SetupLogging<TStartup>(IConfigurationSection configuration, string? windowsEventLogSource = null)
    {
        var configBuilder = new LoggingConfigurationBuilder<TStartup>(configuration, windowsEventLogSource);

        configBuilder.ConfigureLogging();
    }
}
