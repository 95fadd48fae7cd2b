/*
 * A user record: ID, description, optional last logon time and a logon-lock flag.
 */
using TALMEVIO.VPSX.SOAP;

namespace TALMEVIO.VPSX;

public class User : VPSXObject
{
    public string? ID { get; set; }
    public string? Description { get; set; }
    public DateTime? LastLogon { get; set; }
    public bool IsLogonLocked { get; set; }
}
