/*
 * Holds the TLS server-authentication extended key usage OID used when building service
 * certificates.
 */
using System.Security.Cryptography;

namespace TALMEVIO.PersonalPrint.Service.Cryptography;

internal static class CryptographyOid
{
    internal static readonly Oid ServerAuthentication = new("1.3.6.1.5.5.7.3.1", "Server Authentication");
}
