using TALMEVIO.PersonalPrint.Service.Security;

namespace TALMEVIO.PersonalPrint.Service.Configuration.Auth;

public class LoginConfiguration
{
    /// <summary>
    /// Gets/sets the ordered list of login id methods that will be run to determine the end result.
    /// </summary>
    public List<LoginIdMethod> LoginIdMethods { get; set; }

    /// <summary>
    /// Gets/sets if a login prompt can show on the web page to allow the user to log in, if the login id cannot
    /// be determined from one of the <see cref="LoginIdMethod"/>s.
    /// </summary>
    public bool AllowLoginPrompt { get; set; }

    /// <summary>
    /// Gets/sets the method of authentication that this instance will be using when interacting with the
    /// authentication source.
    /// </summary>
    public AuthenticationMethod AuthenticationMethod { get; set; }

    /// <summary>
    /// Gets/sets if a single sign-on process should be attempted first before using the provided login methods.
    /// </summary>
    public bool AttemptSingleSignOn { get; set; }

    /// <summary>
    /// Gets/sets the actions that should trigger requiring authentication, assuming the configuration deems that
    /// authentication is required for the current (or target, if applicable) URI.
    /// </summary>
    public ActionRequiringRemoteAuth ActionRequiringRemoteAuth { get; set; } = ActionRequiringRemoteAuth.Any;

    /// <summary>
    /// Determines if the provided <paramref name="action"/> for <paramref name="uri"/> should require
    /// authentication or not.
    /// </summary>
    /// <param name="action">The action to determine if authentication should be required for.</param>
    /// <param name="uri">The URI being navigated to, if applicable.</param>
    /// <returns>True if authentication is required for the action and URI, false if not.</returns>
    public bool IsRemoteAuthRequired(ActionRequiringRemoteAuth action, string? uri = null)
    {
        // No authentication method or a None action short-circuits before any URI is parsed.
        if (this.AuthenticationMethod == AuthenticationMethod.None || action == ActionRequiringRemoteAuth.None)
        {
            return false;
        }

        bool result;

        // Case order matters: the Director profile check runs first, and other Director requests
        // fall through to the configured flags.
        switch (this.AuthenticationMethod)
        {
            // Special case, based on the URI for the profile page only if it's the director auth method
            case AuthenticationMethod.Director when uri != null && new Uri(uri).AbsolutePath.EndsWith("/profile", StringComparison.OrdinalIgnoreCase):
                result = true;
                break;
            // Gateway requires authentication of everything except direct printing
            case AuthenticationMethod.Gateway:
                // Gateway ignores the configured ActionRequiringRemoteAuth flags entirely.
                result = action != ActionRequiringRemoteAuth.DirectPrint;
                break;
            default:
                // HasFlag is true only when every bit of action is set in the configured flags;
                // the default Any setting is meant to cover all actions.
                result = this.ActionRequiringRemoteAuth.HasFlag(action);
                break;
        }

        return result;
    }
}
