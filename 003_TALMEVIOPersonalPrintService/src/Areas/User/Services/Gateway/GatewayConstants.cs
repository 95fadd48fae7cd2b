/*
 * Internal gateway constants: the initial client credentials and the grant-type names for delegate
 * and Windows tokens.
 */
namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Gateway;

internal static class GatewayConstants
{
    internal const string InitialClientId = "<client-id>";
    internal const string InitialClientSecret = "<client-secret>";
    internal const string DelegateTokenGrant = "ppm-user-service-delegate";
    internal const string WindowsAuthTokenGrant = "windows";
}
