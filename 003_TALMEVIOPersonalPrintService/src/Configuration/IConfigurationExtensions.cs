/*
 * Extension methods over the configuration builder and IConfiguration that record and read the
 * service level, read the login authentication method, log startup environment details with
 * secret-looking values masked, and resolve proxy settings. SetServiceLevel stores the level under
 * the in-memory key "PpmServiceLevel". GetServiceLevel reads it back, and proxy lookup depends on
 * it: an Unknown level yields an empty ProxyConfig. Proxy sections are named
 * "{System|User}:Proxy:{type}", and any non-Default type is bound with the Default section's
 * result passed as its parent. LogEnvironmentDetails ends by logging proxy use for the service
 * URLs that the current authentication method relies on.
 */
using System.Collections.Concurrent;
using System.Linq.Expressions;
using System.Runtime.InteropServices;
using TALMEVIO.PersonalPrint.Service.Models.Print;
using TALMEVIO.PersonalPrint.Service.Runtime;
using TALMEVIO.PersonalPrint.Service.Security;
using TALMEVIO.Util;
using Microsoft.Extensions.Configuration;
using Serilog;

namespace TALMEVIO.PersonalPrint.Service.Configuration;

internal static class IConfigurationExtensions
{
    /// <summary>
    /// Adds the level as its own in-memory source, so a configuration source added after it with
    /// the same key takes precedence.
    /// </summary>
    internal static void SetServiceLevel(this IConfigurationBuilder builder, ServiceLevel level)
    {
        builder.AddInMemoryCollection(new[] { new KeyValuePair<string, string>("PpmServiceLevel", level.ToString()) });
    }

    /// <summary>
    /// Falls back to Unknown when the key is absent, for example when SetServiceLevel was never
    /// called on the builder.
    /// </summary>
    internal static ServiceLevel GetServiceLevel(this IConfiguration configuration) =>
        configuration.GetValue("PpmServiceLevel", ServiceLevel.Unknown);

    internal static void LogEnvironmentDetails<TStartup>(this IConfiguration configuration)
    {
        Log.ForContext("serviceType", typeof(TStartup).Name)
            .ForContext("os", RuntimeInformation.OSDescription)
            .ForContext("framework", RuntimeInformation.FrameworkDescription)
            .ForContext("osNameAndVersion", TALMEVIO.Util.RuntimeInformationHelper.FriendlyNameAndVersion)
            .ForContext("version", VersionHelper.FullVersionString)
            .Information("Program starting");

        // Entries with null values, such as bare section nodes, are dropped, and keys that
        // IsSecretKey matches are logged as "***" instead of their value.
        Log.ForContext("configuration", configuration.AsEnumerable().Where((kvp) => kvp.Value != null)
            .ToDictionary((kvp) => kvp.Key, (kvp) => IsSecretKey(kvp.Key) ? "***" : kvp.Value)).Debug("Determined configuration values");

        var environmentVariables = new Dictionary<string, string>();
        // The dictionary indexer is used below, so a repeated key keeps the last value seen
        // instead of throwing.
        foreach (var environmentEntry in Environment.GetEnvironmentVariables().Cast<System.Collections.DictionaryEntry>()
                     .Where((entry) => entry.Key.ToString() != null))
        {
            var key = environmentEntry.Key.ToString() ?? string.Empty;
            environmentVariables[key] =
                IsSecretKey(key) ? "***" : environmentEntry.Value?.ToString() ?? string.Empty;
        }

        Log.ForContext("environment", environmentVariables).Verbose("Determined environment variables");

        var authMethod = configuration.GetAuthenticationMethod();
        // Gateway logs only GatewayUrl and returns early. Director logs DirectorUrl and then also
        // ServerXUrl. Any other method logs ServerXUrl alone.
        if (authMethod == AuthenticationMethod.Gateway)
        {
            configuration.LogProxyInfo("GatewayUrl", "Gateway");
            return;
        }

        if (authMethod == AuthenticationMethod.Director)
        {
            configuration.LogProxyInfo("DirectorUrl", "Personal Print Director");
        }

        configuration.LogProxyInfo("ServerXUrl", "ServerX");
    }

    /// <summary>
    /// Case-insensitive substring test, so "Login:ApiToken" and "DB_PASSWORD" are masked, but
    /// "Login:Key" is not.
    /// </summary>
    private static bool IsSecretKey(string key) =>
        key.Contains("password", StringComparison.OrdinalIgnoreCase) ||
        key.Contains("secret", StringComparison.OrdinalIgnoreCase) ||
        key.Contains("token", StringComparison.OrdinalIgnoreCase);

    /// <summary>
    /// A missing key yields the enum's default value, because no fallback is passed.
    /// </summary>
    internal static AuthenticationMethod GetAuthenticationMethod(this IConfiguration configuration) =>
         configuration.GetValue<AuthenticationMethod>("Login:AuthenticationMethod");

    internal static bool IsUsingGateway(this IConfiguration configuration) =>
        configuration.GetAuthenticationMethod() == AuthenticationMethod.Gateway;

    /// <summary>
    /// Does nothing when uriKey has no configured URL. Only the resulting username is logged, never
    /// the password.
    /// </summary>
    private static void LogProxyInfo(this IConfiguration configuration, string uriKey, string purpose)
    {
        var uri = configuration.GetValue<Uri>(uriKey);
        if (uri is null) return;

        // Only the gateway URL uses the "Gateway" proxy type; every other URL is checked against
        // the Default proxy section.
        var proxyType = uriKey == "GatewayUrl" ? "Gateway" : "Default";
        var effectiveProxy = configuration.GetEffectiveProxyConfig(proxyType);

        // Log the configured overrides, if present
        if (effectiveProxy.IsUsingDefault)
            Log.Information($"HTTP proxy settings are not explicitly configured for {purpose}");
        else if (effectiveProxy.IsDisabled)
            Log.Information($"HTTP proxy is explicitly disabled for {purpose}");
        else Log.ForContext("proxyUri", effectiveProxy.Config.Uri).ForContext("useDefaultCredentials", effectiveProxy.Config.UseDefaultCredentials)
            .ForContext("username", effectiveProxy.Config.Username).ForContext("domain", effectiveProxy.Config.Domain)
            .Information($"HTTP proxy settings are overridden for {purpose}");

        var proxy = effectiveProxy.Proxy;

        // Logs "No proxy in use" both when no proxy object is available and when it yields no
        // proxy URI for this target.
        var proxyUri = proxy?.GetProxy(uri);
        if (proxy == null || proxyUri == null)
        {
            Log.ForContext("uri", uri).Information($"No proxy in use for {purpose}");
            return;
        }

        var bypassed = proxy.IsBypassed(uri);

        // Credentials are requested for the "Basic" scheme against the target URI, and only the
        // user name is put in the log.
        var credentials = proxy.Credentials?.GetCredential(uri, "Basic");

        Log.ForContext("uri", uri).ForContext("bypassed", bypassed).ForContext("proxyUri", proxyUri)
            .ForContext("username", credentials?.UserName)
            .Information($"Determined proxy settings for {purpose}");
    }

    // ReSharper disable once MemberCanBePrivate.Global
    private static string GetProxySectionName(ServiceLevel serviceLevel, string type)
    {
        // Only System and User map to a section prefix. GetEffectiveProxyConfig filters out
        // Unknown before calling this, but any other level throws here.
        var serviceLevelString = serviceLevel switch
        {
            ServiceLevel.System => "System",
            ServiceLevel.User => "User",
            _ => throw new NotSupportedException("Cannot determine proxy without a valid service level")
        };

        // For example, User with "Gateway" gives "User:Proxy:Gateway".
        return $"{serviceLevelString}:Proxy:{type}";
    }

    // ReSharper disable once MemberCanBePrivate.Global
    public static EffectiveProxyConfig GetEffectiveProxyConfig(this IConfiguration configuration, string type) =>
        configuration.GetEffectiveProxyConfig(configuration.GetServiceLevel(), type);

    // ReSharper disable once MemberCanBePrivate.Global
    /// <summary>
    /// Gets the effective proxy configuration for the specified proxy type.
    /// </summary>
    /// <param name="configuration">The <see cref="IConfiguration"/> instance.</param>
    /// <param name="serviceLevel">
    /// The service level. If the service level is unknown, a "null" proxy configuration will be returned.
    /// </param>
    /// <param name="type">The type of proxy to configure. See <see cref="ProxyConfig"/> for supported types.</param>
    /// <returns>The effective proxy configuration.</returns>
    public static EffectiveProxyConfig GetEffectiveProxyConfig(this IConfiguration configuration, ServiceLevel serviceLevel, string type = ProxyConfig.Types.Default)
    {
        // With no known service level there is no section to read, so a default ProxyConfig with
        // no parent is returned.
        if (serviceLevel == ServiceLevel.Unknown) return new EffectiveProxyConfig(new ProxyConfig());

        EffectiveProxyConfig? defaultProxy = null;
        // The Default type is resolved without a parent. Other types, such as Gateway or Printer,
        // first resolve Default and receive it as their parent.
        if (type != ProxyConfig.Types.Default)
        {
            defaultProxy = GetEffectiveProxyConfigInternal(configuration, GetProxySectionName(serviceLevel, ProxyConfig.Types.Default));
        }

        return GetEffectiveProxyConfigInternal(configuration, GetProxySectionName(serviceLevel, type),
            defaultProxy);
    }

    private static EffectiveProxyConfig GetEffectiveProxyConfigInternal(
        this IConfiguration configuration, string sectionName, EffectiveProxyConfig? parent = null)
    {
        var defaultProxy = new ProxyConfig();
        // Binding onto a fresh instance means keys missing from the section keep the ProxyConfig
        // initializers, for example BypassOnLocal and UseDefaultCredentials stay true.
        configuration.GetSection(sectionName).Bind(defaultProxy);

        return new EffectiveProxyConfig(defaultProxy, parent);
    }
}
