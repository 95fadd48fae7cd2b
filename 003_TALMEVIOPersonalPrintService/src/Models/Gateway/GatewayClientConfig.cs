namespace TALMEVIO.PersonalPrint.Service.Models.Gateway
{
    /// <summary>
    /// The Gateway registration of this machine: the credentials of the system service and those
    /// given to its user services.
    /// </summary>
    public class GatewayClientConfig
    {
        public ClientConfig SystemClientConfig { get; set; } = new();

        public ClientConfig UserClientConfig { get; set; } = new();

        public bool IsValid() => SystemClientConfig?.IsValid() == true && UserClientConfig?.IsValid() == true;
    }
}
