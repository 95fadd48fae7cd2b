using System.Net;
using System.Net.Http;

namespace TALMEVIO.PersonalPrint.Service.Configuration;

/// <summary>
/// The proxy settings that apply to one kind of outgoing connection: those of its own
/// "{Level}:Proxy:{Type}" section when that section names a proxy or disables it, otherwise
/// those of the parent (the "Default" section), and otherwise the system default proxy.
/// </summary>
public class EffectiveProxyConfig
{
    private readonly Lazy<IWebProxy?> _proxy;

    public EffectiveProxyConfig(ProxyConfig config, EffectiveProxyConfig? parent = null)
    {
        ArgumentNullException.ThrowIfNull(config);

        IsUsingDefault = !config.Disable && config.Uri == null;
        // A section that is not explicitly configured takes the settings of its parent.
        Config = IsUsingDefault && parent != null ? parent.Config : config;
        _proxy = new Lazy<IWebProxy?>(CreateProxy);
    }

    /// <summary>
    /// The settings in effect (own or inherited).
    /// </summary>
    public ProxyConfig Config { get; }

    /// <summary>
    /// True when this section neither names a proxy nor disables the proxy.
    /// </summary>
    public bool IsUsingDefault { get; }

    /// <summary>
    /// True when the settings in effect turn the proxy off.
    /// </summary>
    public bool IsDisabled => Config.Disable;

    /// <summary>
    /// True when no section names a proxy or disables it, so the system default proxy is used.
    /// </summary>
    public bool IsUsingSystemDefault => !Config.Disable && Config.Uri == null;

    /// <summary>
    /// The proxy to use, or null when the proxy is disabled.
    /// </summary>
    public IWebProxy? Proxy => _proxy.Value;

    private IWebProxy? CreateProxy()
    {
        if (IsDisabled)
        {
            return null;
        }

        if (IsUsingSystemDefault)
        {
            return HttpClient.DefaultProxy;
        }

        var proxy = new WebProxy(Config.Uri, Config.BypassOnLocal, Config.BypassList.ToArray());
        if (Config.UseDefaultCredentials)
        {
            proxy.UseDefaultCredentials = true;
        }
        else if (!string.IsNullOrEmpty(Config.Username))
        {
            proxy.Credentials = string.IsNullOrEmpty(Config.Domain)
                ? new NetworkCredential(Config.Username, Config.Password)
                : new NetworkCredential(Config.Username, Config.Password, Config.Domain);
        }

        return proxy;
    }
}
