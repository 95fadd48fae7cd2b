/*
 * Builds OIDC client options for Azure sign-in from an AzureIntegration record, which the shared
 * base class then uses for the browser login. The authority comes from the tenant id, and
 * discovery goes through the named "AppIntegration" HTTP client so the configured proxy applies. A
 * nested validation strategy first tries a case-insensitive string match. It then also accepts an
 * issuer on the sts.windows.net host for the same tenant, and discovery is allowed to list
 * endpoints under that host and the common authority.
 */
using System.Net.Http;
using IdentityModel.Client;
using IdentityModel.OidcClient;
using TALMEVIO.Extensions;
using TALMEVIO.PersonalPrint.Service.Areas.User.Authentication;
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.AppIntegrations.OIDC;
using TALMEVIO.Gateway.API.Models.AppIntegrations;
using TALMEVIO.PersonalPrint.Service.Extensions;
using Microsoft.Extensions.Logging;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.AppIntegrations.Azure;

public class AzureAppIntegrationAuthMethod : BaseAppIntegrationOidcAuthMethod<AzureAppIntegrationAuthMethod>
{
    private readonly IHttpClientFactory _httpClientFactory;

    public AzureAppIntegrationAuthMethod(ILogger<AzureAppIntegrationAuthMethod> logger, OidcCustomUrlLoginProcessor callbackProcessor, IHttpClientFactory httpClientFactory)
        : base(AppIntegrationType.Azure, callbackProcessor, logger)
    {
        _httpClientFactory = httpClientFactory;
    }

    protected override async Task<OidcClientOptions?> GetClientOptionsAsync(AppIntegrationAuthContext context)
    {
        // Integration data of another type reports authentication failure and returns null, which
        // makes the base class abandon the login.
        if (context.Integration is not AzureIntegration azureIntegration)
        {
            await context.NotifyProgressChangedAsync(
                AuthenticationProgress.AuthenticationFailed,
                detail: "Provided integration data is of wrong type");
            
            return null;
        }
        
        var tenantId = string.IsNullOrEmpty(azureIntegration.TenantId) ? "common" : azureIntegration.TenantId;
        var authority = $"https://login.microsoftonline.com/{tenantId}";

        var options = new OidcClientOptions
        {
            Authority = authority,
            ClientId = azureIntegration.ClientId,
            HttpClientFactory = _ => _httpClientFactory.CreateClient("AppIntegration"),
            Policy =
            {
                Discovery =
                {
                    ValidateIssuerName = true,
                    AuthorityValidationStrategy =
                        new AzureAuthorityValidationStrategy(tenantId),
                    AdditionalEndpointBaseAddresses =
                    {
                        $"https://sts.windows.net/{tenantId}",
                        $"https://login.microsoftonline.com/common",
                    }
                }
            }
        };
        // The client secret is set only when one is configured, so public clients send none.
        if (!string.IsNullOrEmpty(azureIntegration.ClientSecret))
            options.ClientSecret = azureIntegration.ClientSecret;

        return options;
    }

    /// <summary>
    /// Decorates the case-insensitive string comparison strategy with a tenant-scoped exception for
    /// issuer names.
    /// </summary>
    private class AzureAuthorityValidationStrategy : IAuthorityValidationStrategy
    {
        private readonly string _tenantId;
        private readonly IAuthorityValidationStrategy _baseStrategy;

        public AzureAuthorityValidationStrategy(string tenantId)
        {
            _tenantId = tenantId;
            _baseStrategy = new StringComparisonAuthorityValidationStrategy(StringComparison.OrdinalIgnoreCase);
        }

        public AuthorityValidationResult IsIssuerNameValid(string issuerName, string expectedAuthority)
        {
            var result = _baseStrategy.IsIssuerNameValid(issuerName, expectedAuthority);
            if (result.Success)
                return result;

            if (!issuerName.TrimEnd('/').EqualsIgnoreCase($"https://sts.windows.net/{_tenantId}")) 
                return result;
            
            return AuthorityValidationResult.SuccessResult;
        }

        /// <summary>
        /// Endpoint checks get no extra exception and use the base comparison against the expected
        /// authorities.
        /// </summary>
        public AuthorityValidationResult IsEndpointValid(string endpoint, IEnumerable<string> expectedAuthority) =>
            _baseStrategy.IsEndpointValid(endpoint, expectedAuthority);
    }
}
