/*
 * Holds the gateway base address, which may be left unset.
 */
namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Gateway;

public class GatewayOptions
{
    public Uri? Url { get; set; }
}
