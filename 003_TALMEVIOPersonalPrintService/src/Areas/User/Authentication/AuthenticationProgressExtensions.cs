using Microsoft.Extensions.Localization;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Authentication;

/// <summary>
/// Text shown to the user for each sign-in stage. The English text is the localization key, so an
/// untranslated stage shows in English.
/// </summary>
public static class AuthenticationProgressExtensions
{
    public static string GetMessage(this AuthenticationProgress progress, IStringLocalizer L) => progress switch
    {
        AuthenticationProgress.StartAuthentication => L["Starting authentication..."],
        AuthenticationProgress.RetrievingDiscoveryData => L["Retrieving authentication service information..."],
        AuthenticationProgress.RetrievingClientConfig => L["Retrieving client configuration..."],
        AuthenticationProgress.BrowserLaunched => L["Please complete the sign-in in your browser."],
        AuthenticationProgress.RedeemingAuthCode => L["Completing sign-in..."],
        AuthenticationProgress.ProcessingResponse => L["Processing the authentication response..."],
        AuthenticationProgress.RegisteringClient => L["Registering client..."],
        AuthenticationProgress.LoginError => L["Sign-in failed."],
        AuthenticationProgress.RegisterAppIntegration => L["Registering app integration..."],
        AuthenticationProgress.RegistrationFailed => L["Registration failed."],
        AuthenticationProgress.AuthenticationComplete => L["Authentication complete."],
        AuthenticationProgress.AuthenticationFailed => L["Authentication failed."],
        AuthenticationProgress.AuthenticationCanceled => L["Authentication canceled."],
        AuthenticationProgress.AttemptingSso => L["Attempting single sign-on..."],
        AuthenticationProgress.ValidatingCredentials => L["Validating credentials..."],
        _ => progress.ToString()
    };
}
