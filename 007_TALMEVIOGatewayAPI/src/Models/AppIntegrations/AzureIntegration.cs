namespace TALMEVIO.Gateway.API.Models.AppIntegrations
{
    /// <summary>
    /// An Azure app integration: the Azure AD application users authenticate with.
    /// </summary>
    public class AzureIntegration : AppIntegration
    {
        /// <summary>
        /// Client id of the Azure AD application.
        /// </summary>
        public string ClientId { get; set; }

        /// <summary>
        /// Client secret of the Azure AD application; empty for public clients.
        /// </summary>
        public string ClientSecret { get; set; }

        /// <summary>
        /// Azure AD tenant; empty for multi-tenant applications.
        /// </summary>
        public string TenantId { get; set; }
    }
}
