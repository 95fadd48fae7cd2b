/*
 * Supplies the system service auth key by reading the entire configured auth file as text.
 */
using TALMEVIO.PersonalPrint.Service.IO;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.IPC;

public class DefaultSystemTokenKeyProvider : ISystemTokenKeyProvider
{
    public string GetAuthKey()
    {
        return File.ReadAllText(PathHelper.GetSystemServiceAuthConfigPath());
    }
}
