namespace TALMEVIO.PersonalPrint.Service.Configuration;

/// <summary>
/// How users log in and where to (bound from the configuration root).
/// </summary>
public class AuthenticationConfig
{
    public LoginServiceConfig Login { get; set; } = new();

    public Uri? GatewayUrl { get; set; }

    public Uri? DirectorUrl { get; set; }

    public Uri? ServerXUrl { get; set; }
}
