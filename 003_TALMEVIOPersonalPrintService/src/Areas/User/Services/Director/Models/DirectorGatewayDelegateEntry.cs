using TALMEVIO.Gateway.API.Models.UserProfile;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Director.Models;

/// <summary>
/// A gateway delegate entry made from a Director delegate; it keeps the Director record, so the
/// entry maps back to it unchanged.
/// </summary>
public class DirectorGatewayDelegateEntry : UserDelegateEntry
{
    private readonly PullPrintDelegate _delegate;

    public DirectorGatewayDelegateEntry(PullPrintDelegate pullPrintDelegate)
    {
        _delegate = pullPrintDelegate;
        Id = pullPrintDelegate.Id;
        Identifier = pullPrintDelegate.Delegate?.LoginId!;
        DisplayName = pullPrintDelegate.Delegate?.DisplayName!;
        Email = pullPrintDelegate.Delegate?.Email!;
        Expiration = pullPrintDelegate.Expiration;
    }

    public PullPrintDelegate ToDirector() => _delegate;
}
