/*
 * Supplies an auth key fixed at construction and returns that same string on every call.
 */
namespace TALMEVIO.PersonalPrint.Service.Areas.User.IPC;

public class DevelopmentTokenKeyProvider : ISystemTokenKeyProvider
{
    private readonly string _key;
    
    public DevelopmentTokenKeyProvider(string key)
    {
        _key = key;
    }
    
    public string GetAuthKey()
    {
        return _key;
    }
}
