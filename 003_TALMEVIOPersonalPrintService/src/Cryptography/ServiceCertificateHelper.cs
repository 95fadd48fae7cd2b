/*
 * Creates, stores and loads the service certificates. The user service certificate is self-signed
 * for loopback use and, on Windows, saved as a PFX wrapped with DPAPI for the current user. The
 * system service certificate is looked up in the platform's personal certificate store by its
 * purpose OID.
 */
using System.IO;
using System.Net;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using TALMEVIO.PersonalPrint.Service.IO;
using Serilog;

namespace TALMEVIO.PersonalPrint.Service.Cryptography;

internal static class ServiceCertificateHelper
{
    /// <summary>
    /// Returns a new 16-byte array on each call. It serves both as DPAPI entropy and, through new
    /// Guid(entropy), as the PFX password, so saving and loading must derive both the same way.
    /// </summary>
    private static byte[] GetUserServiceEntropy() => [
        0x00, 0x01, 0x02, 0x03, 0x04, 0x05, 0x06, 0x07,
        0x08, 0x09, 0x0A, 0x0B, 0x0C, 0x0D, 0x0E, 0x0F
    ];

    internal static X509Certificate2 CreateUserServiceCertificate(TimeProvider timeProvider)
    {
        // The certificate is valid for both the IPv4 and IPv6 loopback addresses and carries the
        // user service purpose OID so it can be recognised. It also adds KeyCertSign to the
        // default key usages.
        var cert = CertificateHelper.CreateSelfSignedCertificate(
            subjectName: "CN=com.talmevio.personalprint.user",
            notBefore: timeProvider.GetUtcNow(),
            notAfter: timeProvider.GetUtcNow().AddYears(20), // Users shouldn't change their service cert so often
            ipAddresses: [IPAddress.Loopback, IPAddress.IPv6Loopback],
            ServiceOid.PersonalPrintUserServiceCertificateOid,
            extraFlags: X509KeyUsageFlags.KeyCertSign);
        return cert;
    }

    [SupportedOSPlatform("windows")]
    internal static void SetUserServiceCertificate(X509Certificate2 certificate)
    {
        string filePath = PathHelper.GetUserServiceCertificateFilePath();
        Log.ForContext(typeof(ServiceCertificateHelper)).ForContext("path", filePath).Verbose("Saving user service certificate file");

        byte[] entropy = GetUserServiceEntropy();
        // The PFX includes the private key. DPAPI with CurrentUser scope then ties the file to
        // this Windows user, so another account cannot decrypt it.
        var exported = certificate.Export(X509ContentType.Pfx, password: new Guid(entropy).ToString());
        var encrypted = ProtectedData.Protect(exported, entropy, DataProtectionScope.CurrentUser);
        
        File.WriteAllBytes(filePath, encrypted);
    }

    [SupportedOSPlatform("windows")]
    internal static X509Certificate2? GetUserServiceCertificate()
    {
        var entropy = GetUserServiceEntropy();
        var filePath = PathHelper.GetUserServiceCertificateFilePath();            
        var logger = Log.ForContext(typeof(ServiceCertificateHelper)).ForContext("path", filePath);

        // Returns null when the file is missing, and also, after logging, when reading, decrypting
        // or loading fails.
        if (!File.Exists(filePath))
        {
            logger.Verbose("User service certificate file does not exist");
            return null;
        }

        try
        {
            logger.Verbose("Reading user service certificate file");

            var bytes = File.ReadAllBytes(filePath);
            var decrypted = ProtectedData.Unprotect(bytes, entropy, DataProtectionScope.CurrentUser);
            var certificate = new X509Certificate2(decrypted, password: new Guid(entropy).ToString());
            return certificate;
        }
        catch (Exception e)
        {
            logger.Error(e, "Failed to read user service certificate file");
            return null;
        }
    }

    internal static X509Certificate2? GetSystemServiceCertificate()
    {
        var storeName = StoreName.My;
        // Linux uses the current user's store; every other platform uses the local machine store.
        var storeLocation = RuntimeInformation.IsOSPlatform(OSPlatform.Linux) ? StoreLocation.CurrentUser : StoreLocation.LocalMachine;
        using X509Store store = new (storeName, storeLocation);
        
        store.Open(OpenFlags.ReadOnly);

        var certs = store.Certificates.ToArray();

        if (!certs.Any())
        {
            return null;
        }
        
        // first check for purpose-assigned cert
        var systemServiceCertificate =
            certs.FirstOrDefault(c => c.HasOid(ServiceOid.PersonalPrintSystemServiceCertificateOid));

        if (systemServiceCertificate != null)
        {
            // dispose the rest
            certs.Except([systemServiceCertificate]).Dispose();
        }
        
        return systemServiceCertificate;
    }
}
