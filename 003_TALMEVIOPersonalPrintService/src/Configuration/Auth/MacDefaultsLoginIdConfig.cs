/*
 * Holds the Domain and Key strings for the Mac defaults login id settings.
 */
namespace TALMEVIO.PersonalPrint.Service.Configuration.Auth;

public class MacDefaultsLoginIdConfig
{
    public string Domain { get; set; }
    public string Key { get; set; }
}
