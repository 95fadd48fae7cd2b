/*
 * Supplies the file path where the authentication ticket is stored.
 */
namespace TALMEVIO.OIDC.Core.Config
{
    public interface ITokenPath
    {
        string GetTokenPath();
    }
}
