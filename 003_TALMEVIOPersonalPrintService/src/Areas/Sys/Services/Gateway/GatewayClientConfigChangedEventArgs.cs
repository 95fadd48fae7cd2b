using TALMEVIO.PersonalPrint.Service.Models.Gateway;
using System;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Gateway;

/// <summary>
/// Event args for when the gateway client configuration changes, e.g. the client has registered or unregistered with the Gateway
/// </summary>
public class GatewayClientConfigChangedEventArgs : EventArgs
{
    /// <summary>
    /// Used when the configuration is cleared, such as after unregistering.
    /// </summary>
    internal GatewayClientConfigChangedEventArgs() : this(null) { }
    /// <summary>
    /// isNew defaults to false, so only callers that pass true mark a fresh registration.
    /// </summary>
    internal GatewayClientConfigChangedEventArgs(GatewayClientConfig? config, bool isNew = false)
    {
        Config = config;
        IsNewRegistration = isNew;
    }

    /// <summary>
    /// The gateway client configuration
    /// </summary>
    public GatewayClientConfig? Config { get; }

    /// <summary>
    /// Whether the client has just registered with the Gateway
    /// </summary>
    public bool IsNewRegistration { get; }
}
