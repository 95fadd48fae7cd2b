/*
 * User service switches: the printer delete override is off and user IPC over TLS is on by
 * default.
 */
namespace TALMEVIO.PersonalPrint.Service.Configuration;

public class UserServiceConfig
{
    public bool PrinterDeleteOverride { get; set; }

    public bool EnableUserIPCOverTLS { get; set; } = true;
}
