namespace TALMEVIO.PersonalPrint.Service.Configuration;

/// <summary>
/// Represents the configuration for an HTTP(s) proxy server.
/// </summary>
public class ProxyConfig
{
    /// <summary>
    /// Binds from a "{Level}:Proxy:{Type}" section; unset properties keep these defaults.
    /// </summary>
    public bool Disable { get; set; }

    /// <summary>
    /// Local addresses skip the proxy unless configured otherwise.
    /// </summary>
    public bool BypassOnLocal { get; set; } = true;

    public List<string> BypassList { get; set; } = new();

    public Uri? Uri { get; set; }

    /// <summary>
    /// Defaults to the process credentials rather than Username, Password and Domain.
    /// </summary>
    public bool UseDefaultCredentials { get; set; } = true;

    public string? Username { get; set; }

    public string? Password { get; set; }

    public string? Domain { get; set; }

    /// <summary>
    /// Global definitions of the "type" of various proxies. This is used to override the default proxy settings, which apply to all
    /// outgoing web requests in the Personal Print Service.
    /// </summary>
    public static class Types
    {
        /// <summary>
        /// Values equal their names and are used as the last part of the proxy section path.
        /// </summary>
        public const string Gateway = nameof(Gateway);
        public const string Printer = nameof(Printer);
        public const string EomNotificationService = nameof(EomNotificationService);
        public const string Default = nameof(Default);
    }
}
