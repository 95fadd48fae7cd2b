/*
 * Builds self-signed RSA certificates for TLS server use on the given IP addresses. The public
 * overload assembles the extensions: CA basic constraints, key usage, server-authentication
 * extended key usage, IP subject alternative names and an optional purpose extension. It then
 * passes them to the private overload, which creates the key for the current platform, signs with
 * SHA-512 and PKCS#1, and returns a certificate holding the private key. The purpose extension is
 * what HasOid later looks for to find these certificates again.
 */
using System.Net;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace TALMEVIO.PersonalPrint.Service.Cryptography
{
    internal static class CertificateHelper
    {
        internal static X509Certificate2 CreateSelfSignedCertificate(
            string subjectName,
            DateTimeOffset notBefore,
            DateTimeOffset notAfter,
            IEnumerable<IPAddress> ipAddresses,
            Oid? purpose = null,
            int keySize = 2048,
            X509KeyUsageFlags extraFlags = X509KeyUsageFlags.None)
        {
            var builder = new SubjectAlternativeNameBuilder();
            foreach (var ipAddress in ipAddresses)
            {
                builder.AddIpAddress(ipAddress);
            }

            // DataEncipherment, KeyEncipherment and DigitalSignature are always set, and
            // extraFlags only adds to them; the user service certificate, for example, adds
            // KeyCertSign.
            var keyUsageFlags = X509KeyUsageFlags.DataEncipherment |
                                X509KeyUsageFlags.KeyEncipherment |
                                X509KeyUsageFlags.DigitalSignature |
                                extraFlags;

            var extensions = new List<X509Extension>
            {
                new X509BasicConstraintsExtension(true, false, 0, true),
                new X509KeyUsageExtension(keyUsageFlags, true),
                new X509EnhancedKeyUsageExtension(
                    new OidCollection
                    {
                        CryptographyOid.ServerAuthentication
                    }, true),
                builder.Build(true)
            };

            // Only a purpose with a friendly name is recorded. Its ASCII bytes become the raw,
            // non-critical extension value under the purpose OID, and the same name becomes the
            // Windows friendly name below.
            if (purpose?.FriendlyName != null)
            {
                extensions.Add(
                    new X509Extension(new AsnEncodedData(purpose, Encoding.ASCII.GetBytes(purpose.FriendlyName)),
                        false));
            }

            var cert = CreateSelfSignedCertificate(subjectName, extensions, notBefore, notAfter, keySize);

            if (purpose?.FriendlyName != null)
            {
                cert.SetFriendlyNameOnWindows(purpose.FriendlyName);
            }

            return cert;
        }

        private static X509Certificate2 CreateSelfSignedCertificate(
            string subjectName,
            IEnumerable<X509Extension> extensions,
            DateTimeOffset notBefore,
            DateTimeOffset notAfter,
            int keySize = 2048)
        {
            RSA rsa;
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                // macOS and Linux (+maybe FreeBSD) don't support CNG™
                CngKeyCreationParameters creationParameters = new()
                {
                    ExportPolicy = CngExportPolicies.AllowExport
                };
                creationParameters.Parameters.Add(
                    new CngProperty("Length", BitConverter.GetBytes(keySize), CngPropertyOptions.None));
                // On Windows a persisted CNG key is created under a fresh GUID name with export
                // allowed, which exporting the private key as PFX requires. The Length property
                // carries keySize as BitConverter bytes.
                CngKey key = CngKey.Create(
                    algorithm: CngAlgorithm.Rsa,
                    keyName: Guid.NewGuid().ToString(),
                    creationParameters: creationParameters);

                rsa = new RSACng(key);
            }
            else
            {
                rsa = RSA.Create(keySize);
            }

            CertificateRequest certificateRequest = new(
                subjectName: subjectName,
                key: rsa,
                hashAlgorithm: HashAlgorithmName.SHA512,
                padding: RSASignaturePadding.Pkcs1);

            foreach (var extension in extensions)
            {
                certificateRequest.CertificateExtensions.Add(extension);
            }

            // The request's subject is also the issuer, and the returned certificate holds the RSA
            // private key.
            var selfSignedCert = certificateRequest.CreateSelfSigned(notBefore, notAfter);

            return selfSignedCert;
        }
    }
}
