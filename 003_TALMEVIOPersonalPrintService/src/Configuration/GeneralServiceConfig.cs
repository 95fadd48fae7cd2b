namespace TALMEVIO.PersonalPrint.Service.Configuration;

/// <summary>
/// Root-level settings shared by both services (bound from the configuration root).
/// </summary>
public class GeneralServiceConfig
{
    public Uri? GatewayUrl { get; set; }

    public Uri? DirectorUrl { get; set; }

    public Uri? ServerXUrl { get; set; }
}
