/*
 * Configures the ASP.NET Core side of the system service: ConfigureServices registers MVC,
 * SignalR, authentication, authorization and the print service groups, and Configure builds the
 * request pipeline and schedules background work. A signing key ties the system service to the
 * user service. It is either a development key from configuration or a random key written to a
 * file, and user-service bearer tokens are validated against it. Three schemes are registered:
 * user-service tokens by default, gateway tokens checked against OpenID Connect metadata, and
 * Windows Negotiate. After startup, policy data may be preloaded and a port-change check runs in
 * the background.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Security.Authentication;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authentication.JwtBearer;
using Microsoft.AspNetCore.Authentication.Negotiate;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Http.Connections;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Infrastructure;
using Microsoft.AspNetCore.Routing;
using Microsoft.AspNetCore.SignalR;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Configuration.UserSecrets;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Hosting;
using Microsoft.IdentityModel.JsonWebTokens;
using Microsoft.IdentityModel.Protocols;
using Microsoft.IdentityModel.Protocols.OpenIdConnect;
using Microsoft.IdentityModel.Tokens;
using Serilog;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Controllers;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Hubs;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Audit;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Drivers;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.DSR;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Gateway;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.LPR;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Policy;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Printers;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.PrintJobs;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Spool;
using TALMEVIO.PersonalPrint.Service.Configuration;
using TALMEVIO.PersonalPrint.Service.Http;
using TALMEVIO.PersonalPrint.Service.IO;
using TALMEVIO.PersonalPrint.Service.Logging;
using TALMEVIO.PersonalPrint.Service.Models.Print.Policy;
using TALMEVIO.PersonalPrint.Service.Security;
using TALMEVIO.PersonalPrint.Service.Services.Capabilities;
using TALMEVIO.PersonalPrint.Service.Services.IPP;
using TALMEVIO.PersonalPrint.Service.Services.Print.IPP;
using TALMEVIO.PersonalPrint.Service.Services.Print.Submitters;
using TALMEVIO.PersonalPrint.Service.Services.VPSX;

namespace TALMEVIO.PersonalPrint.Service;


public class SystemServiceStartup
{
    private readonly IHostEnvironment _env;

    public SystemServiceStartup(IConfiguration configuration, IHostEnvironment env)
    {
        // This static switch affects every JsonWebTokenHandler in the process. Claims keep short
        // JWT names such as "sub" instead of being mapped to long claim type URIs, so code that
        // reads claims must use the JWT names.
        JsonWebTokenHandler.DefaultMapInboundClaims = false;

        _env = env ?? throw new ArgumentNullException(nameof(env));
        Configuration = configuration ?? throw new ArgumentNullException(nameof(configuration));
    }

    public IConfiguration Configuration { get; }

    public void ConfigureServices(IServiceCollection services)
    {
        // The models posted here (e.g. ManagedPrinter) are written without nullable annotations, so a
        // non-nullable string must not make a field required.
        services.AddMvc(options => { options.Filters.Add(new HttpActionFilter()); options.SuppressImplicitRequiredAttributeForNonNullableReferenceTypes = true; });

        // A null limit removes the cap on incoming hub message size, which pairs with the zero
        // buffer sizes set on the /userService hub in Configure.
        services.AddSignalR(hubOptions => hubOptions.MaximumReceiveMessageSize = null);
            

        services.ConfigurePpm(Configuration);

        // The development key is read only in the Development environment. An empty or missing
        // value falls through to generating a fresh key, so outside development the key changes on
        // every start.
        string? authKey = _env.IsDevelopment() ? Configuration.GetValue<string>("Development:System:Key") : null;

        if (!string.IsNullOrEmpty(authKey))
        {
            Log.ForContext<SystemServiceStartup>().Debug("Using development system auth key");
        }
        else
        {
            // Aes serves only as a source of random key bytes. With the default 256-bit key size
            // this gives 32 bytes, which Base64-encode to 44 characters, and the same string is
            // both written to the file and used for the signing key below.
            var rng = Aes.Create();
            rng.GenerateIV();
            rng.GenerateKey();

            authKey = Convert.ToBase64String(rng.Key);

            // Write the key to the auth config file for use by the user service
            var systemAuthKey = IO.PathHelper.GetSystemServiceAuthConfigPath();
            var systemAuthKeyDir = Path.GetDirectoryName(systemAuthKey);

            if (!Directory.Exists(systemAuthKeyDir))
            {
                Directory.CreateDirectory(systemAuthKeyDir);
            }
            // WriteAllText replaces any key left from a previous start, so tokens signed with an
            // older key fail validation once this service runs.
            File.WriteAllText(systemAuthKey, authKey);
        }

        IWebProxy? gatewayProxy = Configuration.GetSystemGatewayProxy();

        services.AddAuthentication(options =>
            {
                // Endpoints that name no scheme authenticate and challenge with the user-service
                // token scheme. Gateway and WindowsNegotiate take effect only where requested by
                // name or by policy.
                options.DefaultAuthenticateScheme = "UserServiceJsonWebToken";
                options.DefaultChallengeScheme = "UserServiceJsonWebToken";
            })
            .AddJwtBearer("UserServiceJsonWebToken", options =>
            {
                // Tokens must carry issuer "SystemService" and audience
                // "TALMEVIO.PersonalPrint.Service", be unexpired, be signed with authKey, and not
                // be replayed.
                options.TokenValidationParameters = new TokenValidationParameters
                {
                    ValidateIssuer = true,
                    ValidateAudience = true,
                    ValidateLifetime = true,
                    ValidateIssuerSigningKey = true,
                    ValidateTokenReplay = true,

                    ValidIssuer = "SystemService",
                    ValidAudience = "TALMEVIO.PersonalPrint.Service",
                    IssuerSigningKey = JwtUtils.GetSigningKey(authKey)
                };
            })
            .AddJwtBearer("Gateway", options =>
            {
                // Authority is lowercased, and the audience and metadata address are built from it
                // with any trailing slash removed. For example, a GatewayUrl of "Gw/" gives
                // authority "gw/", audience "gw/resources" and metadata
                // "gw/.well-known/openid-configuration".
                options.Authority = Configuration["GatewayUrl"].ToLowerInvariant();
                options.Audience = options.Authority.TrimEnd('/') + "/resources";

                var metadataAddress = options.Authority.TrimEnd('/') + "/.well-known/openid-configuration";

                // Metadata is fetched through a client that uses the gateway proxy when one is
                // configured. The same manager is handed to the validation parameters, so signing
                // keys come from that metadata.
                var configurationManager = new ConfigurationManager<OpenIdConnectConfiguration>(
                    metadataAddress,
                    new OpenIdConnectConfigurationRetriever(),
                    new HttpClient(new HttpClientHandler
                    {
                        UseProxy = gatewayProxy != null,
                        Proxy = gatewayProxy
                    }))
                {
                    RefreshInterval = TimeSpan.FromSeconds(1)
                };

                options.ConfigurationManager = configurationManager;

                options.SaveToken = true;
                options.TokenValidationParameters = new TokenValidationParameters
                {
                    ValidIssuer = options.Authority,
                    ValidAudience = options.Audience,
                    ValidateIssuerSigningKey = true,
                    IgnoreTrailingSlashWhenValidatingAudience = true,
                    ConfigurationManager = configurationManager
                };
                options.BackchannelHttpHandler = new HttpClientHandler
                {
                    Proxy = gatewayProxy,
                    UseProxy = gatewayProxy != null
                };
            })
            .AddNegotiate("WindowsNegotiate", options =>
            {
                // Persisting credentials keeps the Kerberos or NTLM identity for the life of the
                // connection, so later requests on it need no new handshake.
                options.PersistKerberosCredentials = true;
                options.PersistNtlmCredentials = true;
            })
            ;

        services.AddAuthorization(o =>
        {
            // The default policy requires a user authenticated by the user-service token scheme,
            // so an [Authorize] with no named policy does not accept gateway or Windows
            // identities. Negotiate callers go through the "Windows" policy.
            var jwtPolicy = new AuthorizationPolicyBuilder("UserServiceJsonWebToken")
                .RequireAuthenticatedUser()
                .Build();

            o.AddPolicy("defaultPolicy", jwtPolicy);
            o.DefaultPolicy = jwtPolicy;

            o.AddPolicy("Windows", new AuthorizationPolicyBuilder("WindowsNegotiate")
                .RequireAuthenticatedUser()
                .Build());
        });

        services.AddHttpContextAccessor();

        // The IPP client's proxy comes from the effective "Default" proxy configuration, separate
        // from the gateway proxy used above.
        services.AddPpmHttpClient<IIPPClientProvider, IPPClientProvider>()
            .WithHttpClientHandler()
            .WithProxyConfiguration(Configuration.GetEffectiveProxyConfig("Default"));

        services.AddGatewayForSystemService(Configuration)
            .AddSingleton<IUserServiceTracker, UserServiceTracker>()
            .AddPrintServer(Configuration, false)
            .AddIppServer()
            .AddPrinters()
            .AddPrintJobs()
            .AddSpooler()
            .AddDriverManagement()
            .AddPolicyPrint(Configuration)
            .AddLprListener(Configuration)
            .AddAudit()
            .AddDirectSecureRelease()
            .AddPrintSubmitters(Configuration)
            .AddCapabilities();
    }

    public void Configure(IApplicationBuilder app, IWebHostEnvironment env, IHostApplicationLifetime lifetime,
        IActionDescriptorCollectionProvider actionDescriptorCollectionProvider)
    {

        app.UseApplicationLifetimeStatusLogging<SystemServiceStartup>();

        // Routing must precede authentication and authorization so that the matched endpoint's
        // metadata, such as its policy, is visible to them. All three must run before the
        // endpoints mapped below.
        app.UseRouting();

        app.UseAuthentication();
        app.UseAuthorization();

        app.UseMiddleware<CommandIdLoggingMiddleware>();

        if (env.IsDevelopment())
        {
            // Only attribute-routed actions with a non-empty template are collected, because
            // conventionally routed actions have no AttributeRouteInfo.
            var routes = actionDescriptorCollectionProvider.ActionDescriptors.Items
                .Where(ad => ad.AttributeRouteInfo != null && !string.IsNullOrEmpty(ad.AttributeRouteInfo.Template))
                .Select(ad => ad.AttributeRouteInfo.Template)
                .ToList();

            Log.ForContext("routes", routes, destructureObjects:true)
                .Information("Service routes");
        }

        app.UseEndpoints(endPoints =>
        {
            endPoints.MapHub<UserServiceHub>("/userService", hubOptions =>
            {
                hubOptions.ApplicationMaxBufferSize = 0;
                hubOptions.TransportMaxBufferSize = 0;
            });
            
            endPoints.MapDefaultControllerRoute();
        });

        app.UseGatewaySystemServiceClient();

        // Policy:LoadAtStartup defaults to true when absent. The load starts on a thread-pool task
        // after the host has started, and its task is discarded, so startup does not wait for it
        // and nothing observes its outcome.
        if (Configuration.GetValue("Policy:LoadAtStartup", true))
        {
            lifetime.ApplicationStarted.Register(() =>
            {
                var __ = Task.Run(() => app.ApplicationServices.GetRequiredService<IPolicyCache>().GetPolicyDataAsync(true));
            });
        }

        lifetime.ApplicationStarted.Register(() =>
        {
            // Passing ApplicationStopping lets the port-change check be cancelled once shutdown
            // begins. Like the policy load, this task is not awaited.
            _ = Task.Run(async () =>
            {
                await app.ApplicationServices.GetRequiredService<ISystemUpdater>()
                    .CheckForPortChangeAsync(lifetime.ApplicationStopping);
            });
        });
    }

}
