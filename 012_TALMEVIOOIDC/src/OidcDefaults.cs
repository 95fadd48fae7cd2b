/*
 * Shared IdentityModel OidcClient settings that compare the authority case-insensitively with
 * ordinal rules. The strategy is wired into a discovery policy, and that into a client policy.
 * Static fields initialize in textual order, so each can use the one declared above it.
 */
using IdentityModel.Client;
using IdentityModel.OidcClient;
using System;

namespace TALMEVIO.OIDC
{
    public static class OidcDefaults
    {
        // https://github.com/IdentityModel/IdentityModel.OidcClient/defaults/DefaultOptions.cs
        public static readonly IAuthorityValidationStrategy AuthorityValidationStrategy = new StringComparisonAuthorityValidationStrategy(StringComparison.OrdinalIgnoreCase);
        public static readonly DiscoveryPolicy DiscoveryPolicy = new DiscoveryPolicy
        {
            AuthorityValidationStrategy = AuthorityValidationStrategy
        };
        public static readonly IdentityModel.OidcClient.Policy Policy = new IdentityModel.OidcClient.Policy
        {
            Discovery = DiscoveryPolicy,
        };
    }
}
