using System.Net;
using Microsoft.Extensions.Configuration;

namespace TALMEVIO.PersonalPrint.Service.Configuration;

/// <summary>
/// Proxy settings of the system service's connections to the Gateway ("System:Proxy:Gateway",
/// falling back to "System:Proxy:Default").
/// </summary>
public static class GatewayProxyConfigurationExtensions
{
    public static EffectiveProxyConfig GetSystemGatewayEffectiveProxyConfig(this IConfiguration configuration) =>
        configuration.GetEffectiveProxyConfig(ServiceLevel.System, ProxyConfig.Types.Gateway);

    public static IWebProxy? GetSystemGatewayProxy(this IConfiguration configuration) =>
        configuration.GetSystemGatewayEffectiveProxyConfig().Proxy;
}
