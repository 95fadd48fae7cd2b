/*
 * Redactor that ignores its input and returns the same replacement on every call. With no
 * constructor argument, that replacement is null.
 */
namespace TALMEVIO.Gateway.API.Models.Privacy;

public class ConstantPrivateDataRedactor : IPrivateDataRedactor
{
    private readonly string _replacement;
        
    public ConstantPrivateDataRedactor(string replacement = null)
    {
        _replacement = replacement;
    }

    public string Redact(PrivateDataString privateDataString, string privateValue)
    {
        return _replacement;
    }
}
