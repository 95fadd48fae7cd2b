using TALMEVIO.Gateway.API.Client;
using System;
using System.Threading.Tasks;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Gateway;

/// <summary>
/// Provides simple access to gateway interaction services without having to go through the
/// native messaging methodology used to communicate with the user service... We can't share a
/// singleton <see cref="IGatewayClient"/> between the system-registered client and the user instances
/// because of the automatic service registration that it performs!
/// </summary>
public interface ISystemServiceGatewayInteraction
{
    /// <summary>
    /// Determines if Gateway is enabled in configuration
    /// </summary>
    bool IsGatewayEnabled();

    /// <summary>
    /// Determines if we're registered/have stored tokens.  This may attempt to <em>ensure validity</em>
    /// of the existing stored tokens, but is not guaranteed to do so.
    /// </summary>
    Task<bool> IsRegisteredAsync();

    /// <summary>
    ///  Retrieves the configured gateway URL
    /// </summary>
    Uri GetGatewayUri();

    /// <summary>
    /// Retrieves the current access token for the current session used to connect to the
    /// configured gateway.  If the access token is expired - or optionally will expire within a
    /// configured time - retrieves a new access token and rotates the machine's refresh token.
    /// </summary>
    /// <param name="forceRefresh">Whether to skip the check - if <c>true</c> then always retrieves a new
    /// access token if one is available; may cause an exception if no refresh token is available</param>
    /// <param name="refreshIfExpiresBefore">
    /// Whether or not to check and refresh the access token if it would expire before the current time
    /// plus this threshold.  By <see langword="default"/> this is set to 2 minutes; but can be overridden
    /// if necessary.  Setting this to <see langword="null"/> will allow an expired access token to be returned.
    /// </param>
    /// <returns>An (optionally refreshed) access token for the client</returns>
    Task<string> GetAccessTokenAsync(bool forceRefresh = false, TimeSpan? refreshIfExpiresBefore = default);

    /// <summary>
    /// Revokes the currently stored refresh token and removes all session data stemming from it.
    /// This is generally only done as a last-resort to <em>invalidate the endpoint</em> registration
    /// and cause the client to re-establish its endpoint during the next service registration.
    /// </summary>
    Task RevokeRefreshTokenAsync();

    /// <summary>
    /// Checks that the gateway session is usable. The result reports whether it is.
    /// </summary>
    Task<bool> EnsureValidAsync();
}
