/*
 * Resolves a login id from the claims of an authenticated principal: first from the stored
 * authentication ticket, then, when the action or a retry calls for it, from a single sign-on
 * attempt, and finally from an interactive login prompt. Each principal goes through
 * GetFromClaimsPrincipal, which takes the id from a claim whose type is configured and also
 * collects job variables from the principal's claims. Configured claim names may be short
 * ClaimTypes field names, which are expanded before matching.
 */
using System.Reflection;
using System.Security.Claims;
using TALMEVIO.Logging.Structured;
using TALMEVIO.OIDC.Core.Authentication;
using TALMEVIO.PersonalPrint.Service.Areas.User.Authentication;
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.UI;
using TALMEVIO.PersonalPrint.Service.Configuration.Auth;
using TALMEVIO.PersonalPrint.Service.Configuration.Printing;
using TALMEVIO.PersonalPrint.Service.Security;
using Microsoft.Extensions.Options;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Security;

public class ClaimsLoginIdMethod : ILoginIdMethod
{
    private readonly IAuthenticationService _authService;
    private readonly ILogger<ClaimsLoginIdMethod> _logger;
    private readonly IOptionsMonitor<LoginConfiguration> _loginConfig;
    private readonly PersistentAuthenticationStateProvider _persistentAuthenticationStateProvider;
    private readonly IOptionsMonitor<PrintingConfiguration> _printingConfig;
    private readonly IUserInterfaceService _userInterface;

    public ClaimsLoginIdMethod(PersistentAuthenticationStateProvider persistentAuthenticationStateProvider,
        IUserInterfaceService userInterface, IOptionsMonitor<LoginConfiguration> loginConfig,
        IOptionsMonitor<PrintingConfiguration> printingConfig, IAuthenticationService authService,
        ILogger<ClaimsLoginIdMethod> logger)
    {
        _persistentAuthenticationStateProvider = persistentAuthenticationStateProvider;
        _userInterface = userInterface;
        _loginConfig = loginConfig;
        _printingConfig = printingConfig;
        _authService = authService;
        _logger = logger;
    }

    /// <summary>
    /// Built once by reflection over the string constants of ClaimTypes and keyed by field name, so
    /// a configured "Name" becomes the value of ClaimTypes.Name. Lookup is case-sensitive, so
    /// "name" passes through unchanged.
    /// </summary>
    private static readonly Dictionary<string, string> ClaimTypeMap = typeof(ClaimTypes)
        .GetFields()
        .Where(f => f.Attributes.HasFlag(FieldAttributes.Literal) && f.FieldType == typeof(string))
        .ToDictionary(f => f.Name, f => f.GetValue(null)!.ToString()!);

    /// <summary>
    /// Always true, which makes DefaultRemoteLoginIdProvider skip this method when it looks for a
    /// default id.
    /// </summary>
    public bool IsRemotelyAuthenticated => true;
    public LoginIdMethodType MethodType => LoginIdMethodType.JwtClaim;

    public async Task<LoginIdResult> GetLoginIdAsync(ActionRequiringRemoteAuth action,
        Dictionary<string, string> configValues, bool isRetry)
    {
        // Missing options fall back to defaults. With authentication method None, no claim source
        // is consulted at all.
        var cfg = _loginConfig?.CurrentValue ?? new LoginConfiguration();
        if (cfg.AuthenticationMethod == Configuration.AuthenticationMethod.None)
        {
            _logger.LogInformation(
                "Skipping authentication claim login id determination due to authentication method being set to 'None'");
            return new LoginIdResult();
        }

        var claimsToCheck = GetClaimsToCheck(configValues).ToArray();
        var loginIdResult = await GetLoginIdFromAuthenticationStateAsync(claimsToCheck);
        if (loginIdResult.IsSuccess)
        {
            _logger.LogTrace("Existing authentication claims found");
            return loginIdResult;
        }

        // Only a retry, or an action configured to require remote authentication, may trigger
        // sign-on or a prompt. Otherwise the call ends with the non-interactive result below.
        if (isRetry || cfg.IsRemoteAuthRequired(action))
        {
            if (cfg.AttemptSingleSignOn)
            {
                var ssoResult = await _authService.AttemptSingleSignOnAsync();
                if (ssoResult.Succeeded)
                {
                    // The ticket is stored before the state is read again, so the second lookup
                    // sees the sign-on principal. If its claims still lack a match, control falls
                    // through to the prompt.
                    await _persistentAuthenticationStateProvider.SetAuthenticationTicketAsync(ssoResult.Ticket);
                    loginIdResult = await GetLoginIdFromAuthenticationStateAsync(claimsToCheck);
                    if (loginIdResult.IsSuccess)
                    {
                        return loginIdResult;
                    }
                }
            }
            
            _logger.LogError("Prompting user for login");
            var principal =
                await _userInterface.LaunchLoginAndAwaitResultAsync();
            // A null principal from the login UI is reported as canceled. The prompted principal
            // is read directly and is not stored through the state provider here.
            return principal != null
                ? GetFromClaimsPrincipal(principal, claimsToCheck)
                : new LoginIdResult
                {
                    IsCanceled = true
                };
        }

        _logger
            .WithProperty("allowPromptForRetry", cfg.AllowLoginPrompt)
            .LogDebug("No login could be determined via authentication claims");
        // CanRetry mirrors AllowLoginPrompt. A later call with isRetry true enters the prompting
        // branch even for an action that does not require remote auth.
        return new LoginIdResult
        {
            CanRetry = cfg.AllowLoginPrompt
        };
    }

    private async Task<LoginIdResult> GetLoginIdFromAuthenticationStateAsync(IEnumerable<string> claimsToCheck)
    {
        _logger.LogDebug("Attempting to get current authentication ticket");
        var ticket = await _persistentAuthenticationStateProvider.GetAuthenticationTicketAsync();
        return ticket == null ? new LoginIdResult() : GetFromClaimsPrincipal(ticket.Principal, claimsToCheck);
    }

    private LoginIdResult GetFromClaimsPrincipal(ClaimsPrincipal principal, IEnumerable<string> claimsToCheck)
    {
        if (principal?.Identity?.IsAuthenticated != true)
        {
            return new LoginIdResult();
        }

        var claims = principal.Claims.ToList();
        // The principal's claim order decides, not the config order. With Claims [upn, email] and
        // a principal listing email first, the email value is used. Matching is case-sensitive. If
        // the first matching claim has an empty value, this counts as no match, and later matches
        // are not tried.
        var claim = principal.Claims.FirstOrDefault(c => claimsToCheck.Any(check => check.Equals(c.Type)))
            ?.Value;
        if (string.IsNullOrEmpty(claim))
        {
            _logger
                .WithProperty("claimsToCheck", claimsToCheck)
                .LogError("No matching claim found in authentication ticket");
            return new LoginIdResult();
        }

        _logger
            .WithProperty("claimsToCheck", claimsToCheck)
            .WithProperty("loginId", claim)
            .LogInformation("Determined login id from the authentication ticket");
        return new LoginIdResult
        {
            LoginId = claim,
            Variables = GetJobClaimVariables(claims)
        };
    }

    /// <summary>
    /// A non-empty Claims list takes precedence over the single Claim value. With neither set, the
    /// list is empty, so no claim can match and every lookup returns an empty result.
    /// </summary>
    protected virtual IEnumerable<string> GetClaimsToCheck(Dictionary<string, string> config)
    {
        var claimsConfig = config.ParseConfig<JwtLoginIdConfig>() ?? new JwtLoginIdConfig();
        if (claimsConfig.Claims.Count > 0)
        {
            return ConvertClaimTypes(claimsConfig.Claims);
        }

        if (!string.IsNullOrEmpty(claimsConfig.Claim))
        {
            return ConvertClaimTypes([claimsConfig.Claim]);
        }

        _logger.LogError("Skipping authentication claim login id determination due to missing 'Claim' value in config");
        return [];
    }

    private static string ConvertClaimType(string type)
    {
        return ClaimTypeMap.TryGetValue(type, out var longForm) ? longForm : type;
    }

    private static IEnumerable<string> ConvertClaimTypes(IEnumerable<string> types)
    {
        return types.Select(ConvertClaimType);
    }

    /// <summary>
    /// Adds one entry per configured claim variable, matching the claim type case-insensitively
    /// after short-name expansion. A missing or empty claim gives DefaultValue, and when two
    /// variables share a Name the later one wins. Example: variable Dept on claim department with
    /// default "none", and a principal without that claim, gives { Dept: "none" }.
    /// </summary>
    private Dictionary<string, string> GetJobClaimVariables(IReadOnlyCollection<Claim> claims)
    {
        var values = new Dictionary<string, string>();
        var config = _printingConfig.CurrentValue;
        if (config?.ClaimVariables == null)
        {
            return values;
        }

        foreach (var claimVarConfig in config.ClaimVariables)
        {
            var claimType = ConvertClaimType(claimVarConfig.ClaimType);
            var claim = claims.FirstOrDefault(c => c.Type.Equals(claimType, StringComparison.OrdinalIgnoreCase));
            values[claimVarConfig.Name] = string.IsNullOrEmpty(claim?.Value) ? claimVarConfig.DefaultValue : claim.Value;
        }

        return values;
    }
}
