namespace TALMEVIO.PersonalPrint.Service.Services.Gateway;

/// <summary>
/// Where gateway sign-in goes (bound from the configuration root).
/// </summary>
public class GatewayAuthenticationOptions
{
    public string? GatewayUrl { get; set; }
}
