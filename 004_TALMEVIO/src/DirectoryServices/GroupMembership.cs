using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.DirectoryServices.AccountManagement;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Runtime.Versioning;

namespace TALMEVIO.DirectoryServices;

[SupportedOSPlatform("windows")]
public class GroupMembership
{
    public enum PrincipalTypes : int
    {
        User = 0,
        Computer = 1
    }

    public PrincipalTypes PrincipalType { get; }

    public string PrincipalDomain { get; }

    public string PrincipalIdentity { get; }

    public string PrincipalDistinguishedName { get; }

    public SecurityIdentifier GroupSID { get; }

    public string GroupDomain { get; }

    public string GroupName { get; }

    /// <summary>
    /// Only this property has a public setter; the rest are fixed at construction.
    /// </summary>
    public string GroupDistinguishedName { get; set; }

    internal GroupMembership(
        PrincipalTypes principalType,
        string principalDomain,
        string principalIdentity,
        string principalDN,
        SecurityIdentifier groupSID,
        string groupDomain,
        string groupName,
        string groupDN
    ) {
        PrincipalType = principalType;
        PrincipalDomain = principalDomain;
        PrincipalIdentity = principalIdentity;
        PrincipalDistinguishedName = principalDN;
        GroupSID = groupSID;
        GroupDomain = groupDomain;
        GroupName = groupName;
        GroupDistinguishedName = groupDN;
    }

    /// <summary>
    /// Find all Active Directory groups a particular user is in (including groups-within-groups)
    /// </summary>
    /// <param name="domain">Domain in which the search should be performed</param>
    /// <param name="samAccountName">Values of the sAMAccountName property to search for</param>
    public static IEnumerable<GroupMembership> GetUserGroupsBySamAccountName(string domain, string samAccountName) {
        // Nothing here runs until enumeration begins, so the platform check and the failure for an
        // unknown identity only surface on the first MoveNext, not on this call.
        if(!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            throw new PlatformNotSupportedException();

        return GetUserGroups(domain, IdentityType.SamAccountName, samAccountName);
    }

    /// <summary>
    /// Find all Active Directory groups a particular user is in (including groups-within-groups)
    /// </summary>
    /// <param name="domain">Domain in which the search should be performed</param>
    /// <param name="dn">Values of the distinguishedName property to search for</param>
    public static IEnumerable<GroupMembership> GetUserGroupsByDN(string domain, string dn) {
        if(!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            throw new PlatformNotSupportedException();

        return GetUserGroups(domain, IdentityType.DistinguishedName, dn);
    }

    /// <summary>
    /// Find all Active Directory groups a particular user is in (including groups-within-groups)
    /// </summary>
    /// <param name="domain">Domain in which the search should be performed</param>
    /// <param name="upn">Values of the userPrincipalName property to search for</param>
    public static IEnumerable<GroupMembership> GetUserGroupsByUserPrincipal(string domain, string upn) {
        if(!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            throw new PlatformNotSupportedException();

        return GetUserGroups(domain, IdentityType.UserPrincipalName, upn);
    }

    /// <summary>
    /// Find all Active Directory groups a particular user is in (including groups-within-groups)
    /// </summary>
    /// <param name="domain">Domain in which the search should be performed</param>
    /// <param name="identityType">Values of the properties to search for</param>
    public static IEnumerable<GroupMembership> GetUserGroups(
        string domain,
        IdentityType identityType,
        string identityValue
    ) {
        if(!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            throw new PlatformNotSupportedException();

        // The using block keeps the context open across every yield, so it is only disposed when
        // the caller finishes or disposes the enumerator.
        using(PrincipalContext principalCtx = new(ContextType.Domain, domain)) {

            using UserPrincipal user = UserPrincipal.FindByIdentity(principalCtx, identityType, identityValue);
            // An unknown identity throws instead of yielding an empty sequence, so callers can
            // tell "no such user" from "no groups".
            if(user == null)
                throw new NoMatchingPrincipalException("Could not find user " + identityValue + " in domain " +
                                                       domain);
            else {
                IEnumerable<GroupInfo> tokenGroups = user.GetTokenGroups();
                // Each group found for the user becomes one record that repeats the principal's
                // domain, identity and DN. A user in 12 groups therefore yields 12 records.
                foreach(GroupInfo tokenGroup in tokenGroups)
                    yield return new GroupMembership(
                        PrincipalTypes.User,
                        domain,
                        identityValue,
                        user.DistinguishedName,
                        tokenGroup.GroupSID,
                        tokenGroup.GroupDomain,
                        tokenGroup.GroupName,
                        tokenGroup.GroupDistinguishedName
                    );
            }
        }
    }

    /// <summary>
    /// Find all Active Directory groups a particular computer is in (including groups-within-groups)
    /// </summary>
    /// <param name="domain">Domain in which the search should be performed</param>
    /// <param name="computer">Hostname of computer to find</param>
    public static IEnumerable<GroupMembership> GetComputerGroups(string domain, string computer) {
        if(!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            throw new PlatformNotSupportedException();

        // Same lazy pattern as the user lookup: the context and principal stay alive until
        // enumeration ends.
        using(PrincipalContext principalCtx = new PrincipalContext(ContextType.Domain, domain)) {

            using ComputerPrincipal comp = ComputerPrincipal.FindByIdentity(principalCtx, computer);
            // A computer that cannot be found throws NoMatchingPrincipalException. It never yields
            // an empty sequence.
            if(comp == null)
                throw new NoMatchingPrincipalException("Could not find computer " + computer + " in domain " +
                                                       domain);
            else {
                IEnumerable<GroupInfo> tokenGroups = comp.GetTokenGroups();
                foreach(GroupInfo tokenGroup in tokenGroups)
                    yield return new GroupMembership(
                        PrincipalTypes.Computer,
                        domain,
                        computer,
                        comp.DistinguishedName,
                        tokenGroup.GroupSID,
                        tokenGroup.GroupDomain,
                        tokenGroup.GroupName,
                        tokenGroup.GroupDistinguishedName
                    );
            }
        }
    }

}
