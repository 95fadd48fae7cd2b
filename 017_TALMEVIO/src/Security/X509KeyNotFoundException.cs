using System.Security.Cryptography;

namespace TALMEVIO.Security
{
    /// <summary>
    /// A certificate's private key, or the file that holds it, cannot be found.
    /// </summary>
    public class X509KeyNotFoundException : CryptographicException
    {
        public X509KeyNotFoundException(string message)
            : base(message)
        {
        }
    }
}
