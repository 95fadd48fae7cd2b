/*
 * Extension helpers for X509Certificate2: adding a certificate to a store, rendering its public
 * part as PEM and writing that to a chosen or temporary file, making a public-only copy, testing
 * for an extension OID, setting the friendly name where supported, and disposing a batch. Several
 * return the certificate they were given so calls can be chained.
 */
using TALMEVIO.Logging;
using TALMEVIO.PersonalPrint.Service.IO;
using TALMEVIO.Temp;
using System.Runtime.InteropServices;
using TALMEVIO.PersonalPrint.Service.Process;
using Serilog.Context;
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using System.Runtime.Versioning;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace TALMEVIO.PersonalPrint.Service.Cryptography
{
    internal static class CertificateExtensions
    {
        internal static X509Certificate2 AddToStore(this X509Certificate2 certificate, StoreName storeName,
            StoreLocation storeLocation)
        {
            using var localStore = new X509Store(storeName, storeLocation);
            // Add needs the store opened read-write, and the store is closed when disposed at the
            // end of the method.
            localStore.Open(OpenFlags.ReadWrite);
            localStore.Add(certificate);
            return certificate;
        }

        internal static string ToPublicPem(this X509Certificate2 certificate)
        {
            const string pemLabel = "CERTIFICATE";
            // RawData is the DER encoding of the certificate alone, so the PEM never contains a
            // private key.
            return new string(PemEncoding.Write(pemLabel, certificate.RawData));
        }
        
        internal static async Task WritePublicCertificateToFileAsync(this X509Certificate2 certificate,
            string filePath, CancellationToken cancellationToken = default)
        {
            // An empty path is rejected with the same ArgumentNullException as a null one.
            if (string.IsNullOrEmpty(filePath))
            {
                throw new ArgumentNullException(nameof(filePath));
            }
            
            await File.WriteAllTextAsync(filePath, certificate.ToPublicPem(), cancellationToken);
        }

        internal static async Task<string> WritePublicCertificateToTemporaryFileAsync(this X509Certificate2 certificate, CancellationToken cancellationToken = default)
        {
            // The caller owns the returned file and must delete it; MacOsKeyChainHelper does so in
            // a finally block.
            var tmpFilePath = TempFile.GetTempFileName();
                        
            await certificate.WritePublicCertificateToFileAsync(tmpFilePath, cancellationToken);
            return tmpFilePath;
        }

        internal static X509Certificate2 ToPublicCertificate(this X509Certificate2 certificate)
        {
            // Exporting as Cert keeps only the public part, so the copy has no private key. The
            // friendly name is copied afterwards because it is not part of the exported data.
            var publicCert = new X509Certificate2(certificate.Export(X509ContentType.Cert));
            return publicCert.SetFriendlyNameOnWindows(certificate.FriendlyName);
        }

        internal static bool HasOid(this X509Certificate2 certificate, Oid oid)
        {
            if (oid.Value == null)
            {
                return false;
            }
            
            // Matches only on the extension's OID string, compared ordinally; the extension's
            // value is not inspected.
            return certificate.Extensions.OfType<X509Extension>().Any(e => oid.Value.Equals(e.Oid?.Value, StringComparison.Ordinal));
        }
        
        internal static X509Certificate2 SetFriendlyNameOnWindows(this X509Certificate2 certificate, string friendlyName)
        {
            // Setting FriendlyName is only supported on Windows, so on other platforms the name is
            // left unchanged.
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                certificate.FriendlyName = friendlyName;
            }

            return certificate;
        }

        internal static void Dispose(this IEnumerable<X509Certificate2> certificates)
        {
            foreach (var certificate in certificates)
            {
                // Each certificate is disposed separately and any failure is ignored, so one bad
                // item does not stop the rest.
                try
                {
                    certificate.Dispose();
                }
                // ReSharper disable once EmptyGeneralCatchClause
                catch
                {
                    // don't care, but keeps the analyzer happy
                }
            }
        }
    }
}
