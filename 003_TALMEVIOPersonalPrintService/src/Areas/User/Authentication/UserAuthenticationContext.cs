namespace TALMEVIO.PersonalPrint.Service.Areas.User.Authentication;

/// <summary>
/// Holds context data for a single sign-in attempt of the user.
/// </summary>
public class UserAuthenticationContext
{
    /// <summary>
    /// Optional callback that receives progress updates. When it is unset, updates do nothing.
    /// </summary>
    public Func<AuthenticationProgress, string?, Task>? ProgressChanged { get; init; }

    /// <summary>
    /// Notifies the listener of a change in the sign-in progress; the message, when given,
    /// replaces the text derived from the progress step.
    /// </summary>
    public async Task UpdateProgressAsync(AuthenticationProgress progress, string? message = null)
    {
        if (ProgressChanged == null)
        {
            return;
        }

        await ProgressChanged(progress, message);
    }
}
