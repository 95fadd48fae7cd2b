using TALMEVIO.PersonalPrint.Service.Configuration;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Gateway;

public static class GatewayConfigurationExtensions
{
    public static string GetGatewayTheme(this IConfiguration configuration)
    {
        // A missing or unparsable IsHPAdvance setting reads as false, so the theme falls back to
        // "talmevio".
        return configuration.GetValue<bool>("IsHPAdvance") ? "hp" : "talmevio";
    }
    
    /// <summary>
    /// Proxy settings are resolved at the user service level for the "Gateway" connection.
    /// </summary>
    public static EffectiveProxyConfig GetUserGatewayEffectiveProxyConfig(this IConfiguration configuration) =>
        configuration.GetEffectiveProxyConfig(ServiceLevel.User, "Gateway");
}
