/*
 * Returns the fixed path given at construction; a null path makes the file storage provider throw.
 */
namespace TALMEVIO.OIDC.Core.Config
{
    public class TokenPath : ITokenPath
    {
        private readonly string _tokenPath;

        public TokenPath(string path)
        {
            _tokenPath = path;
        }

        public string GetTokenPath()
        {
            return _tokenPath;
        }
    }
}
