/*
 * Kinds of item with fixed numbers 0 to 3. User is 0, so it is the default.
 */
namespace TALMEVIO.VPSX;

public enum VSPA_ItemType
{
    User = 0,
    Terminal = 1,
    ActiveDirectoryGroup = 2,
    IpAddress = 3
}
