/*
 * A user group's name, description and Active Directory flag, not derived from VPSXObject.
 */
namespace TALMEVIO.VPSX;

public class UserGroup
{
    public string Name { get; set; }
    public string Description { get; set; }
    public bool IsActiveDirectoryGroup { get; set; }
}
