/*
 * Supplies an empty group list; it is the group membership provider registered on platforms other
 * than Windows.
 */
namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Security;

public class EmptyGroupMembershipProvider : IGroupMembershipProvider
{
    public Task<IEnumerable<string>> GetGroupMembershipAsync()
    {
        return Task.FromResult(Array.Empty<string>().AsEnumerable());
    }
}
