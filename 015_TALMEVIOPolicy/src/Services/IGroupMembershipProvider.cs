using System.Collections.Generic;

namespace TALMEVIO.Policy.Services
{
    /// <summary>
    /// Interface for retrieving a user's group membership
    /// </summary>
    public interface IGroupMembershipProvider
    {
        /// <summary>
        /// Get the user's group memberships
        /// </summary>
        /// <param name="job">The next print job in queue</param>
        /// <returns>A list of the user's group memberships</returns>
        List<string> GetUserGroupMembership(IJobMetadata job); 
    }
}
