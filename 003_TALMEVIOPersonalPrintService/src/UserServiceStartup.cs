/*
 * Sets up the per-user personal print web host: ConfigureServices fills the dependency container
 * with authentication, localization, Razor/Blazor UI, SignalR, print, gateway and ticket services,
 * and Configure then builds the request pipeline from them. The host calls ConfigureServices
 * before Configure, so options registered in the first, such as RequestLocalizationOptions, are
 * resolved in the second. Requests are authenticated by a JWT bearer scheme that can also read its
 * token from the query string of the /manager hub. Runtime OS checks register either Windows or
 * CUPS implementations of the same local printing interfaces.
 */
using System.Linq;

using TALMEVIO.Cups;
using TALMEVIO.Extensions.Http;
using TALMEVIO.OIDC.Core.Authentication;
using TALMEVIO.OIDC.Core.Config;
using TALMEVIO.OIDC.Cryptography;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Gateway;
using TALMEVIO.PersonalPrint.Service.Areas.User.Authentication;
using TALMEVIO.PersonalPrint.Service.Areas.User.Hubs;
using TALMEVIO.PersonalPrint.Service.Areas.User.HubClients;
using TALMEVIO.PersonalPrint.Service.Areas.User.IPC;
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.AppIntegrations;
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.Audit;
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.Director;
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.Gateway;
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.Lifetime;
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.Migration;
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.PrinterManagement;
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.Print;
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.Security;
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.SystemService;
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.UI;
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.VSPA;
using TALMEVIO.PersonalPrint.Service.Cache;
using TALMEVIO.PersonalPrint.Service.Configuration;
using TALMEVIO.PersonalPrint.Service.Configuration.Printing;
using TALMEVIO.PersonalPrint.Service.Cryptography;
using TALMEVIO.PersonalPrint.Service.Diagnostics;
using TALMEVIO.PersonalPrint.Service.Http;
using TALMEVIO.PersonalPrint.Service.IO;
using TALMEVIO.PersonalPrint.Service.IPC;
using TALMEVIO.PersonalPrint.Service.Logging;
using TALMEVIO.PersonalPrint.Service.MVC.Filters;
using TALMEVIO.PersonalPrint.Service.Services.Capabilities;
using TALMEVIO.PersonalPrint.Service.Services.Gateway.Broker;
using TALMEVIO.PersonalPrint.Service.Services.Print;
using TALMEVIO.PersonalPrint.Service.Services.Print.Cups;
using TALMEVIO.PersonalPrint.Service.Services.Print.IPP;
using TALMEVIO.PersonalPrint.Service.Services.Print.Windows;
using TALMEVIO.PersonalPrint.Service.Services.PrinterManagement;
using TALMEVIO.PersonalPrint.Service.Services.Session;
using TALMEVIO.PersonalPrint.Service.Services.UI;
using TALMEVIO.PersonalPrint.Service.Services.Validators;
using TALMEVIO.PersonalPrint.Service.Services.VPSX;

using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Localization;
using Microsoft.AspNetCore.Mvc.Infrastructure;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Options;

using Serilog;

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

namespace TALMEVIO.PersonalPrint.Service;

public class UserServiceStartup
{
    /// <summary>
    /// Both arguments are required; a null one throws ArgumentNullException before any service is
    /// registered.
    /// </summary>
    public UserServiceStartup(IConfiguration configuration, IHostEnvironment env)
    {
        _env = env ?? throw new ArgumentNullException(nameof(env));
        Configuration = configuration ?? throw new ArgumentNullException(nameof(configuration));
    }

    public IConfiguration Configuration { get; }
    /// <summary>
    /// Kept because ConfigureServices gets no environment parameter; its IsDevelopment result
    /// changes the UI service registration and is passed on to the IPC and print registrations.
    /// </summary>
    private readonly IHostEnvironment _env;

    // This method gets called by the runtime. Use this method to add services to the container.
    public void ConfigureServices(IServiceCollection services)
    {
        services.ConfigurePpm(Configuration)
                .AddSingleton<IAuthenticationConfigChangeMonitor, AuthenticationConfigChangeMonitor>();
        services.AddSession();
        // Authentication and challenge use different scheme names: requests are validated as UI
        // JWTs, while unauthenticated access is challenged through the "PersistedAuth" scheme.
        services.AddAuthentication(options =>
            {
                options.DefaultAuthenticateScheme = "UserInterfaceJsonWebToken";
                options.DefaultChallengeScheme = "PersistedAuth";
            })
            .AddJwtBearer("UserInterfaceJsonWebToken", options =>
            {
                // Validation rules come from UserServiceAccessTokenProvider, so tokens are checked
                // against whatever parameters that provider issues.
                options.TokenValidationParameters = UserServiceAccessTokenProvider.GetValidationParameters();
                options.Events = new JwtBearerEvents
                {
                    OnMessageReceived = context =>
                    {
                        // Browser WebSocket connections cannot set an Authorization header, so for
                        // the /manager hub the token is taken from the access_token query value.
                        // Example: /manager?access_token=abc sets the token to "abc", while
                        // /api/x?access_token=abc is ignored and the handler falls back to the
                        // Authorization header.
                        var url = context.Request.Query["access_token"];
                        if (!string.IsNullOrEmpty(url) &&
                            context.HttpContext.Request.Path
                                .StartsWithSegments("/manager"))
                        {
                            context.Token = url;
                        }

                        return Task.CompletedTask;
                    }
                };
            });
        // Runs after each successful authentication, letting MergeTokenClaimsTransformer reshape
        // the principal before authorization policies see it.
        services.AddTransient<IClaimsTransformation, MergeTokenClaimsTransformer>();
        services.AddUserInterfaceService(_env.IsDevelopment());
        services.AddAuthorization(o =>
        {
            // The policy only demands an authenticated user; no roles or claims are checked.
            o.AddPolicy("defaultPolicy", b => b
                .RequireAuthenticatedUser());
        });
        services.AddRazorPages(options =>
        {
            // Authorizing the root folder puts every Razor page under defaultPolicy, so anonymous
            // users reach no page.
            options.Conventions.AuthorizeFolder("/", "defaultPolicy");
        });
        services.AddMvc(options =>
                {
                    // Each filter gets a case-insensitive prefix test on the request path; for
                    // example "/IPP/printers" matches the second filter and "/api/systemx" still
                    // matches the first, since no segment boundary is checked.
                    options.Filters.Add(new PathResourceFilter(path => path.StartsWith("/api/system", StringComparison.OrdinalIgnoreCase)));
                    options.Filters.Add(new PathResourceFilter(path => path.StartsWith("/ipp", StringComparison.OrdinalIgnoreCase)));
                    options.Filters.Add(new PathResourceFilter(path => path.StartsWith("/manager", StringComparison.OrdinalIgnoreCase)));
                })
                .AddRazorPagesOptions(options =>
        {
            options.Conventions.AuthorizeFolder("/", "defaultPolicy");
        });
        // Null removes the limit on the size of a single incoming hub message.
        services.AddSignalR(hubOptions => { hubOptions.MaximumReceiveMessageSize = null; });
        services.AddServerSideBlazor(options =>
        {
            options.DetailedErrors = true;
            // A dropped Blazor circuit is kept for only five seconds before its state is
            // discarded, so a client reconnecting later starts a fresh circuit.
            options.DisconnectedCircuitRetentionPeriod = TimeSpan.FromSeconds(5);
        });

        services.AddTransient<IRazorViewRenderer, RazorViewRenderer>();

        // The auth config path is read once at startup and shared as one singleton instance.
        ITokenPath tokenPath = new TokenPath(PathHelper.GetPersonalPrintDirectorAuthCfgPath());
        services.AddSingleton(tokenPath)
                .AddSingleton<AuthenticationStateProvider, PersistentAuthenticationStateProvider>();
        // Resolves the concrete type to the same singleton as AuthenticationStateProvider, so code
        // asking for either sees one shared authentication state.
        services.AddSingleton(sp => (sp.GetRequiredService<AuthenticationStateProvider>() as PersistentAuthenticationStateProvider)!);

        services.AddCustomizableLocalization(Configuration, options =>
        {
            options.ResourcesPath = "Resources";
        });

        services.Configure<RequestLocalizationOptions>(
            opts =>
            {
                // Replacing the provider list drops the default query-string, cookie and
                // Accept-Language providers; the request culture is taken from the auth token
                // alone.
                opts.RequestCultureProviders = new List<IRequestCultureProvider>
                {
                    new AuthTokenCultureProvider()
                };

                var supportedCulturesalike = new[]
                {
                    new CultureInfo("en-US"), // English -- United States
                    new CultureInfo("en-GB"), // English -- United Kingdom
                    new CultureInfo("de"), // German
                    new CultureInfo("ru"), // Russian
                    new CultureInfo("it"), // Italian
                    new CultureInfo("fr"), // French
                    new CultureInfo("es"), // Spanish
                    new CultureInfo("sv"), // Swedish
                    new CultureInfo("ca"), // Catalan
                    new CultureInfo("cs"), // Czech
                    new CultureInfo("da"), // Danish
                    new CultureInfo("nl"), // Dutch
                    new CultureInfo("fi"), // Finnish
                    new CultureInfo("el"), // Greek
                    new CultureInfo("hu"), // Hungarian
                    new CultureInfo("ja"), // Japanese
                    new CultureInfo("ko"), // Korean
                    new CultureInfo("nb"), // Norwegian Bokmål
                    new CultureInfo("pl"), // Polish
                    new CultureInfo("pt"), // Portuguese
                    new CultureInfo("ro"), // Romanian
                    new CultureInfo("tr"), // Turkish
                    new CultureInfo("zh"), // Chinese
                    new CultureInfo("zh-Hans"), // Chinese (Simplified)
                    new CultureInfo("zh-Hant"), // Chinese (Traditional)
                    new CultureInfo("zh-CN"), // Chinese (Simplified -- China)
                    new CultureInfo("zh-TW") // Chinese (Traditional -- Taiwan)
                };

                // The same list serves formatting and UI cultures; with parent fallback on by
                // default, a request for "de-AT" resolves to "de", and a culture with no listed
                // ancestor falls back to the default request culture.
                opts.SupportedCultures = supportedCulturesalike;
                opts.SupportedUICultures = supportedCulturesalike;
            });
        services.AddTransient<ICustomizationService, CustomizationService>();

        services.Configure<CustomizationConfiguration>(Configuration.GetSection("Customization"));
        services.Configure<GatewayNotificationsConfiguration>(Configuration.GetSection("Gateway"));

        // Feature registrations are chained, each extension returning the collection; the SOAP
        // print server options come from the user-service provider.
        services.AddDirector(Configuration)
                .AddGateway(Configuration)
                .AddSystemServiceIPC<SystemServiceHubClient>(Configuration, env: _env)
                .AddPrintServices(Configuration, _env)
                .AddDesktopClientSecurity(Configuration)
                .AddMigrations()
                .AddPrintServerWithSoapOptionsProvider<UserServiceSoapClientOptionsProvider>(Configuration, true)
                .AddCapabilities()
                .AddVspa(Configuration)
                .AddSingleton<ISystemServiceEventSource, SystemServiceEventSource>()
                .AddTransient<ICombinedPrintJobSource, CombinedPrintJobSource>()
                .AddTransient<IJobCombiner, JobCombiner>()
                .AddSingleton<IShutdownService, ShutdownService>()
                .AddSingleton<NotifierService>()
                .AddTransient<IJobDownloader, JobDownloader>()
                .AddTransient<IGatewayBrokerService, GatewayBrokerService>()
                .AddSingleton<ITicketStorageProvider, FileTicketStorageProvider>()
                .AddSingleton<ITicketProtector, StringCipherTicketProtector>()
                .AddSingleton<IStringCipherTicketProtectorKeySet>(_ => 
                    new DefaultStringCipherTicketProtectorKeySet(TicketUtils.GetDefaultKey(), TicketUtils.GetAlternateKeys()))
                .AddSingleton<ITicketValidator, AuthenticationTicketValidator>();
        services.AddAppIntegrationServices(Configuration);
        services.AddTransient<IAuditRecordSubmitter, AuditRecordSubmitter>()
                .AddTransient<IAuditValidator, AuditValidator>();

        var userGatewayEnabled = Configuration.IsUsingGateway();
        // With the gateway on, HTTP clients use the gateway's effective proxy; otherwise the
        // user-level proxy configuration applies.
        var userGatewayProxyConfiguration = userGatewayEnabled ? Configuration.GetUserGatewayEffectiveProxyConfig() : Configuration.GetEffectiveProxyConfig(ServiceLevel.User);
        var ippClientBuilder = services.AddPpmHttpClient<IIPPClientProvider, IPPClientProvider>((sp, client) =>
        {
            var printingConfiguration = sp.GetService<IOptions<PrintingConfiguration>>();
            // Falls back to 180 seconds when the printing options, their IPP section or its
            // Timeout are missing.
            client.Timeout = printingConfiguration?.Value?.IPP?.Timeout ?? TimeSpan.FromSeconds(180); // IPP timeout default is 180 sec
        })
        .WithHttpClientHandler()
        .WithProxyConfiguration(userGatewayProxyConfiguration)
        .ClientBuilder;
        // IPP requests carry a refreshable gateway access token only in gateway mode; without it
        // the client sends no token.
        if (userGatewayEnabled) ippClientBuilder.AddRefreshableAccessTokenHandler<IGatewayAccessTokenProvider>();

        // The system service client sends a gateway token through the refreshable handler and then
        // passes responses through GatewayResponseDelegatingHandler, in the order the handlers are
        // added.
        services.AddTransient<IUserServiceUrlProvider, UserServiceUrlProvider>()
                .AddTransient<ISystemServiceUrlProvider, SystemServiceUrlProvider>()
                .AddTransient<ISystemServiceJsonObjectSerializer, SystemServiceSystemTextJsonObjectSerializer>()
                .AddTransient<IGatewayAccessTokenProvider, UserGatewayAccessTokenProvider>()
                .AddPpmHttpClient<ISystemServiceClient, SystemServiceClient>()
                .AddRefreshableAccessTokenHandler<IGatewayAccessTokenProvider>()
                .AddHttpMessageHandler(_ => new GatewayResponseDelegatingHandler());
        // AddRefreshableAccessTokenHandler<T> registers T as a typed client; registered again
        // here, the interface resolves to the user's token provider.
        services.AddTransient<IGatewayAccessTokenProvider, UserGatewayAccessTokenProvider>();

        services
            .AddSingleton<IProductIDEncoder, ProductIDEncoder>()
            .AddSingleton<ICSRFTokenGenerator, CSRFTokenGenerator>()
            .AddTransient<IDraggable, Draggable>()

            .Configure<FloorPlanConfigModel>(Configuration.GetSection("FloorPlan"));
        
        // On Windows the local printing interfaces map to Windows implementations, and
        // DrvxStatusMonitor starts and stops with the host.
        if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
        {
            services.AddTransient<ILocalDeliveryService, WindowsLocalDeliveryService>();            
            services.AddSingleton<ILocalPrinterDeleter, WindowsPrinterDeleter>();
            services.AddTransient<IDriverUploadService, WindowsDriverUploadService>();
            services.AddSingleton<IPrinterPreferencesEditor, WindowsPrinterPreferencesEditor>();
            services.AddTransient<IDesktopSessionInfoProvider, WindowsDesktopSessionInfoProvider>();
            services.AddSingleton<ILocalVpsxPrinterMappingSource, WindowsLocalVpsxPrinterMappingSource>();
            services.AddTransient<ILocalPrintJobSource, WindowsPrintJobSource>();
            services.AddSingleton<ILocalPrinterSource, WindowsPrinterSource>();
            services.AddSingleton<IDefaultPrinterManager, WindowsDefaultPrinterManager>();
            services.AddHostedService<DrvxStatusMonitor>();
        }

        // Linux and macOS share the CUPS implementations; on any other OS neither branch registers
        // these interfaces.
        if (RuntimeInformation.IsOSPlatform(OSPlatform.Linux) ||
            RuntimeInformation.IsOSPlatform(OSPlatform.OSX)
            )
        {
            // Registered as a typed HTTP client, so CupsLocalDeliveryService receives an
            // HttpClient from the client factory.
            services.AddPpmHttpClient<ILocalDeliveryService, CupsLocalDeliveryService>();                
            services.AddSingleton<ILocalPrinterDeleter, CupsPrinterDeleter>();
            services.AddTransient<IDriverUploadService, CupsDriverUploadService>();
            // Lifetimes differ between branches (this editor and the VPSX mapping source are
            // singletons on Windows but transient here), so callers must not rely on instances
            // being shared.
            services.AddTransient<IPrinterPreferencesEditor, CupsPrinterPreferencesEditor>();                                                   
            services.AddSingleton<IDefaultPrinterManager, CupsDefaultPrinterManager>();
            services.AddTransient<ILocalVpsxPrinterMappingSource, CupsLocalVpsxPrinterMappingSource>();            
            services.AddTransient<ILocalPrintJobSource, CupsPrintJobSource>();
            services.AddSingleton<ILocalPrinterSource, CupsPrinterSource>();
            services.AddTransient<ICupsInterface, LocalCupsInterface>();
            services.AddTransient<IDesktopSessionInfoProvider, PosixDesktopSessionInfoProvider>();
        }

        services.AddTransient<SupportPayloadBuilder>();
        // SystemServiceDiagnostics is registered as a typed client and gets its own HttpClient.
        services.AddHttpClient<SystemServiceDiagnostics>();
    }

    // This method gets called by the runtime. Use this method to configure the HTTP request pipeline.
    public void Configure(IApplicationBuilder app, IWebHostEnvironment env, IActionDescriptorCollectionProvider actionDescriptorCollectionProvider)
    {
        // These app-level setup calls run first, in this order, ahead of localization, exception
        // handling and routing.
        app.UseApplicationLifetimeStatusLogging<UserServiceStartup>();
        app.UseAuthenticationConfigMonitor();
        app.UseAuthenticateState();
        app.UseStartupCacheInitialization();
        app.UseJobCacheInitialization();

        if (env.IsDevelopment())
        {
            // In development only, collects every non-empty attribute route template and logs them
            // as one destructured "routes" property.
            var routes = actionDescriptorCollectionProvider.ActionDescriptors.Items
                                                           .Where(ad => ad.AttributeRouteInfo is not null && !string.IsNullOrEmpty(ad.AttributeRouteInfo.Template))
                                                           .Select(ad => ad.AttributeRouteInfo!.Template).ToList();
            Log.ForContext("routes", routes, true).Information("Service routes");
        }

        // Resolves the options filled in by the RequestLocalizationOptions configuration above,
        // including the token-based culture provider.
        var locOptions = app.ApplicationServices.GetService<IOptions<RequestLocalizationOptions>>();
        // Placed before routing, so each endpoint runs with the culture taken from the token.
        app.UseRequestLocalization(locOptions.Value);

        if (env.IsDevelopment())
        {
            app.UseDeveloperExceptionPage();
        }
        else
        {
            // Outside development, unhandled exceptions are re-executed against /Error and
            // responses carry an HSTS header.
            app.UseExceptionHandler("/Error");
            app.UseHsts();
        }

        // The order matters: routing must precede authentication and authorization so they see the
        // selected endpoint's metadata, and both must precede endpoint execution.
        app.UseSession();
        app.UseStaticFiles();
        app.UseRouting();
        app.UseAuthentication();
        app.UseAuthorization();
        // Comes after authorization, so it only runs for requests that authorization let through.
        app.UseMiddleware<CommandIdLoggingMiddleware>();

        app.UseEndpoints(endpoints =>
        {
            endpoints.MapControllers();
            // The hub accepts WebSockets only, which matches the query-string token rule for
            // /manager in the JWT events.
            endpoints.MapHub<ManagerHub>("/manager", hubOptions =>
            {
                hubOptions.Transports = Microsoft.AspNetCore.Http.Connections.HttpTransportType.WebSockets;
                // In SignalR a zero buffer size lifts the limit, so the hub applies no
                // backpressure on large messages.
                hubOptions.ApplicationMaxBufferSize = 0;
                hubOptions.TransportMaxBufferSize = 0;
            });

            endpoints.MapBlazorHub();
            // Any route not matched above is served by the _Host page, which hosts the Blazor app
            // and, as a Razor page, requires defaultPolicy.
            endpoints.MapFallbackToPage("/_Host");
        });
    }
}
