using System.Security.Authentication;
using System.Security.Claims;
using TALMEVIO.Extensions;
using TALMEVIO.Http;
using TALMEVIO.Logging.Structured;
using TALMEVIO.PersonalPrint.Service.Areas.User.Authentication;
using TALMEVIO.PersonalPrint.Service.Areas.User.Authentication.Exceptions;
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.Director.Models;
using TALMEVIO.PersonalPrint.Service.Configuration;
using Microsoft.AspNetCore.Authentication;
using Microsoft.Extensions.Options;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Director;

/// <summary>
/// Handles Personal Print Director logon, with credentials (api/authenticate) or by single
/// sign-on. The Director answers with a token, which the ticket keeps as its access token.
/// </summary>
internal class DirectorAuthenticationAuthenticationHandler : ICredentialAuthenticationHandler, ISingleSignOnAuthenticationHandler
{
    private readonly IHttpClientFactory _httpClientFactory;
    private readonly IDirectorSingleSignOn _sso;
    private readonly IDirectorJsonObjectSerializer _serializer;
    private readonly IOptionsMonitor<AuthenticationConfig> _authConfig;
    private readonly ILogger<DirectorAuthenticationAuthenticationHandler> _logger;

    public DirectorAuthenticationAuthenticationHandler(
        IHttpClientFactory httpClientFactory,
        IDirectorSingleSignOn sso,
        IDirectorJsonObjectSerializer serializer,
        IOptionsMonitor<AuthenticationConfig> authConfig,
        ILogger<DirectorAuthenticationAuthenticationHandler> logger)
    {
        _httpClientFactory = httpClientFactory;
        _sso = sso;
        _serializer = serializer;
        _authConfig = authConfig;
        _logger = logger;
    }

    /// <inheritdoc />
    public string Issuer => "TALMEVIO/Director";

    /// <inheritdoc />
    public string DisplayName => "Director";

    /// <inheritdoc />
    public AuthenticationMethod Method => AuthenticationMethod.Director;

    /// <inheritdoc />
    public async Task<AuthenticateResult> AuthenticateAsync(UserAuthenticationContext context, string username, string password, string language)
    {
        var uri = _authConfig.CurrentValue?.DirectorUrl;

        using var logScope = _logger.WithProperty("authority", uri).BeginScope();

        if (uri == null)
        {
            return AuthenticateResult.Fail(
                "Failed to perform Director authentication due to the Director uri not being properly specified.");
        }

        try
        {
            await context.UpdateProgressAsync(AuthenticationProgress.ValidatingCredentials);
            _logger.LogDebug("Submitting logon request");

            var authUri = new UriBuilder(uri).WithPaths("api", "authenticate").Uri;
            using var httpResponse = await _httpClientFactory.CreateClient().PostAsync(
                authUri,
                new FormUrlEncodedContent([
                    KeyValuePair.Create("username", username),
                    KeyValuePair.Create("password", password),
                    KeyValuePair.Create("language", language ?? "")
                ]));
            var response = await httpResponse.DeserializeAsync<DirectorAuthenticationResult>(_serializer);

            await context.UpdateProgressAsync(AuthenticationProgress.ProcessingResponse);
            return ProcessResponse(response!);
        }
        catch (Exception ex)
        {
            return Failure(ex);
        }
    }

    /// <inheritdoc />
    public async Task<AuthenticateResult> AttemptSingleSignOnAsync(UserAuthenticationContext context)
    {
        var uri = _authConfig.CurrentValue?.DirectorUrl;

        using var logScope = _logger.WithProperty("authority", uri).BeginScope();

        if (uri == null)
        {
            return AuthenticateResult.Fail(
                "Failed to perform Director single-sign-on due to the Director uri not being properly specified.");
        }

        try
        {
            await context.UpdateProgressAsync(AuthenticationProgress.AttemptingSso);
            var response = await _sso.AttemptAsync(uri);

            await context.UpdateProgressAsync(AuthenticationProgress.ProcessingResponse);
            return ProcessResponse(response);
        }
        catch (Exception ex)
        {
            return Failure(ex);
        }
    }

    /// <summary>
    /// A refused logon with a reason maps to the matching failure; an answer with neither a token
    /// nor a reason is not a Director response.
    /// </summary>
    private AuthenticateResult ProcessResponse(DeserializedHttpResponseMessage<DirectorAuthenticationResult> response)
    {
        response.ResponseMessage.EnsureSuccessStatusCode();
        var result = response.DeserializedContent;

        if (result?.IsSuccess() == true)
        {
            return AuthenticateResult.Success(GenerateTicket(result));
        }

        return result?.Reason switch
        {
            AuthenticationFailureReason.CredentialsValidationFailed => AuthenticateResult.Fail(new InvalidCredentialException()),
            AuthenticationFailureReason.AuthenticationSourceFailure => AuthenticateResult.Fail(new RemoteAuthenticationFailureException()),
            _ => AuthenticateResult.Fail(new InvalidAuthenticationResponseException())
        };
    }

    /// <summary>
    /// The principal carries the Director token's claims; the token itself is stored as the
    /// ticket's access token, and its lifetime is the ticket's.
    /// </summary>
    private AuthenticationTicket GenerateTicket(DirectorAuthenticationResult result)
    {
        var token = result.ToSecurityToken();
        var properties = new AuthenticationProperties
        {
            ExpiresUtc = token.ValidTo == DateTime.MinValue ? null : token.ValidTo.ToUniversalTime(),
            IssuedUtc = token.ValidFrom == DateTime.MinValue ? null : token.ValidFrom.ToUniversalTime()
        };
        properties.StoreTokens([new AuthenticationToken { Name = "access_token", Value = result.Token! }]);

        var principal = new ClaimsPrincipal(new ClaimsIdentity(token.Claims, Issuer));
        return new AuthenticationTicket(principal, properties, Method.ToString());
    }

    private static AuthenticateResult Failure(Exception exception)
    {
        AuthenticationException failureException = exception switch
        {
            HttpRequestException httpRequestEx => AuthenticationExceptionHelpers.HandleHttpRequestExceptions(httpRequestEx),
            System.Text.Json.JsonException jsonEx => new InvalidAuthenticationResponseException(jsonEx),
            _ => new UnhandledAuthenticationException(exception)
        };

        return AuthenticateResult.Fail(failureException);
    }
}
