using TALMEVIO.Gateway.API;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Gateway;

/// <summary>
/// The scopes the user service asks the gateway for; callers narrow them to what the gateway's
/// discovery document supports.
/// </summary>
internal static class GatewayScopes
{
    /// <summary>
    /// Standard OIDC scopes of every user sign-in.
    /// </summary>
    private static readonly string[] Identity = ["openid", "profile", "email", "offline_access"];

    /// <summary>
    /// The first sign-in, which only registers this installation with the gateway.
    /// </summary>
    public static readonly string[] PpmUserBootstrap =
    [
        .. Identity,
        GatewayApiScope.PpmRegistration
    ];

    /// <summary>
    /// The user service's own work: printers, jobs, locations and policies of the print server,
    /// the user's profile, delegates and address book, VSPA desktop printers, local delivery,
    /// broker registration and capabilities.
    /// </summary>
    public static readonly string[] PpmUserService =
    [
        .. Identity,
        GatewayIdentityScope.UserInfoDirectory,
        GatewayApiScope.CapabilitiesRead,
        GatewayApiScope.DirectoryServicesUserRead,
        GatewayApiScope.EffectiveUserSecurity,
        GatewayApiScope.IppPrinterRead,
        GatewayApiScope.IppJobRead,
        GatewayApiScope.IppJobSubmit,
        GatewayApiScope.IppJobCancel,
        GatewayApiScope.PrintServerCustomizationRead,
        GatewayApiScope.PrintServerJobRead,
        GatewayApiScope.PrintServerJobWrite,
        GatewayApiScope.PrintServerLocationRead,
        GatewayApiScope.PrintServerPrintPolicyRead,
        GatewayApiScope.PrintServerPrinterRead,
        GatewayApiScope.PrintServerPrinterInstallRead,
        GatewayApiScope.PrintServerSecurePrintRead,
        GatewayApiScope.PrintServerSecurePrintWrite,
        GatewayApiScope.PrintServerDirectSecureRelease,
        GatewayApiScope.UserProfileRead,
        GatewayApiScope.UserProfileWrite,
        GatewayApiScope.VspaDesktop,
        GatewayApiScope.LocalDelivery,
        GatewayApiScope.PpmBrokerRegister,
        GatewayApiScope.PpmBrokerRead,
        GatewayApiScope.AppIntegration
    ];
}
