using System;
using System.Collections.Generic;
using System.DirectoryServices;
using System.DirectoryServices.AccountManagement;
using System.Linq;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Runtime.Versioning;

namespace TALMEVIO.DirectoryServices;

/// <summary>
/// Holds info about an AD group
/// </summary>
public class GroupInfo
{
    public SecurityIdentifier GroupSID { get; set; }
    public string GroupDomain { get; set; }
    public string GroupName { get; set; }
    public string GroupDistinguishedName { get; set; }
}


/// <summary>
/// Principal context and lookups depend on Windows APIs, so callers on other platforms get
/// PlatformNotSupportedException at run time.
/// </summary>
[SupportedOSPlatform("windows")]
public static class PrincipalExtensions
{

    /// <summary>
    /// Gets the token groups for a user/computer principal
    /// </summary>
    /// <param name="principal">Principal object to be operated on</param>
    /// <returns>A list containing tokenGroups</returns>
    public static IEnumerable<GroupInfo> GetTokenGroups(this Principal principal)
    {
        if(!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            throw new PlatformNotSupportedException();

        List<GroupInfo> groups = new List<GroupInfo>();

        // Only a DirectoryEntry carries the raw tokenGroups attribute, so a principal backed by
        // another store is rejected.
        DirectoryEntry principalDe = principal.GetUnderlyingObject() as DirectoryEntry;

        if(principalDe == null)
            throw new InvalidOperationException("Current principal does not have an underlying directory object");

        principalDe.RefreshCache(
            new string[] { "tokenGroups" }
        ); // tokenGroups is only loaded at user request, this forces load of attribute

        List<SecurityIdentifier> sids = new List<SecurityIdentifier>();

        // OfType drops any value that is not a byte array, so a malformed entry is skipped and
        // does not throw.
        foreach(byte[] sidBytes in principalDe.Properties["tokenGroups"].OfType<byte[]>())
            sids.Add(new SecurityIdentifier(sidBytes, 0)); // 0 offset as sid does not include junk at beginning

        foreach(SecurityIdentifier sid in sids) {
            using GroupPrincipal group = GroupPrincipal.FindByIdentity(principal.Context, IdentityType.Sid, sid.ToString());
            // A SID that cannot be resolved in this context is silently left out, so the result
            // can be shorter than the tokenGroups list.
            if(group != null)
                groups.Add(
                    new GroupInfo {
                        GroupSID = sid,
                        GroupDomain = principal.Context.Name,
                        GroupName = group.Name,
                        GroupDistinguishedName = group.DistinguishedName
                    }
                );
        }

        // The list is built fully before returning, so every lookup has finished and each
        // GroupPrincipal is disposed before the caller sees any result.
        return groups;
    }

}
