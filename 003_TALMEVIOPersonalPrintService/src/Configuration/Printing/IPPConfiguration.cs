/*
 * IPP client settings: a 180-second timeout, downgrade disallowed, and MaxClients of four by
 * default.
 */
namespace TALMEVIO.PersonalPrint.Service.Configuration.Printing;

public class IPPConfiguration
{
    public TimeSpan Timeout { get; set; } = TimeSpan.FromSeconds(180);
    public bool AllowDowngrade { get; set; }
    public int MaxClients { get; set; } = 4;
}
