namespace TALMEVIO.PersonalPrint.Service.Models.Gateway
{
    /// <summary>
    /// Client credentials of one Gateway client (the system service or the user services).
    /// </summary>
    public class ClientConfig
    {
        public string? ClientId { get; set; }

        public string? ClientSecret { get; set; }

        public bool IsValid() => !string.IsNullOrEmpty(ClientId) && !string.IsNullOrEmpty(ClientSecret);
    }
}
