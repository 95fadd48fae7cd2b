using System.Net;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using Microsoft.Extensions.Configuration;
using Serilog;
using TALMEVIO.PersonalPrint.Service.Extensions;

namespace TALMEVIO.PersonalPrint.Service.Cryptography;

/// <summary>
/// Makes sure each service has its own valid self-signed TLS certificate, creating and storing a
/// new one when there is none or it has expired. The system service certificate lives in the
/// machine store (the current user's store on Linux and macOS) and its public part is written to
/// the configured public certificate path, where the user service reads it to trust the system
/// service.
/// </summary>
internal static class ServiceCertificateManager
{
    private const string SystemServiceSubjectName = "CN=com.talmevio.personalprint.system";
    private static readonly object SystemServiceLock = new();
    private static readonly object UserServiceLock = new();

    private static StoreLocation SystemServiceStoreLocation =>
        RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? StoreLocation.LocalMachine : StoreLocation.CurrentUser;

    internal static X509Certificate2 EnsureSystemServiceCertificateConfigured(this IConfiguration configuration, TimeProvider timeProvider)
    {
        ArgumentNullException.ThrowIfNull(configuration);
        ArgumentNullException.ThrowIfNull(timeProvider);

        var logger = Log.ForContext(typeof(ServiceCertificateManager));

        lock (SystemServiceLock)
        {
            var certificate = FindValidCertificate(SystemServiceStoreLocation, ServiceOid.PersonalPrintSystemServiceCertificateOid, timeProvider);
            if (certificate == null)
            {
                logger.Information("Creating system service certificate");

                RemoveCertificates(SystemServiceStoreLocation, ServiceOid.PersonalPrintSystemServiceCertificateOid);
                certificate = CertificateHelper.CreateSelfSignedCertificate(
                    subjectName: SystemServiceSubjectName,
                    notBefore: timeProvider.GetUtcNow().AddDays(-1),
                    notAfter: timeProvider.GetUtcNow().AddYears(20),
                    ipAddresses: [IPAddress.Loopback, IPAddress.IPv6Loopback],
                    ServiceOid.PersonalPrintSystemServiceCertificateOid);
                certificate.AddToStore(StoreName.My, SystemServiceStoreLocation);
            }

            WritePublicCertificate(certificate, configuration.GetSystemServicePublicCertificatePath(), logger);

            return certificate;
        }
    }

    internal static X509Certificate2 EnsureUserServiceCertificateConfigured(TimeProvider timeProvider)
    {
        ArgumentNullException.ThrowIfNull(timeProvider);

        lock (UserServiceLock)
        {
            if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                var existing = ServiceCertificateHelper.GetUserServiceCertificate();
                if (existing != null && IsValid(existing, timeProvider))
                {
                    return existing;
                }

                var created = ServiceCertificateHelper.CreateUserServiceCertificate(timeProvider);
                ServiceCertificateHelper.SetUserServiceCertificate(created);
                return created;
            }

            // Elsewhere the certificate is kept in the user's own store, which the user can write.
            var certificate = FindValidCertificate(StoreLocation.CurrentUser, ServiceOid.PersonalPrintUserServiceCertificateOid, timeProvider);
            if (certificate != null)
            {
                return certificate;
            }

            RemoveCertificates(StoreLocation.CurrentUser, ServiceOid.PersonalPrintUserServiceCertificateOid);
            certificate = ServiceCertificateHelper.CreateUserServiceCertificate(timeProvider);
            return certificate.AddToStore(StoreName.My, StoreLocation.CurrentUser);
        }
    }

    private static bool IsValid(X509Certificate2 certificate, TimeProvider timeProvider)
    {
        var now = timeProvider.GetUtcNow();
        return certificate.HasPrivateKey && certificate.NotBefore.ToUniversalTime() <= now.UtcDateTime && now.UtcDateTime < certificate.NotAfter.ToUniversalTime();
    }

    private static X509Certificate2? FindValidCertificate(StoreLocation storeLocation, System.Security.Cryptography.Oid oid, TimeProvider timeProvider)
    {
        using var store = new X509Store(StoreName.My, storeLocation);
        store.Open(OpenFlags.ReadOnly);

        var certificates = store.Certificates.ToArray();
        var found = certificates
            .Where(c => c.HasOid(oid) && IsValid(c, timeProvider))
            .OrderByDescending(c => c.NotAfter)
            .FirstOrDefault();

        certificates.Where(c => !ReferenceEquals(c, found)).Dispose();
        return found;
    }

    private static void RemoveCertificates(StoreLocation storeLocation, System.Security.Cryptography.Oid oid)
    {
        using var store = new X509Store(StoreName.My, storeLocation);
        store.Open(OpenFlags.ReadWrite);

        var certificates = store.Certificates.ToArray();
        foreach (var certificate in certificates.Where(c => c.HasOid(oid)))
        {
            store.Remove(certificate);
        }

        certificates.Dispose();
    }

    private static void WritePublicCertificate(X509Certificate2 certificate, string path, Serilog.ILogger logger)
    {
        var pem = certificate.ToPublicPem();
        if (File.Exists(path) && string.Equals(File.ReadAllText(path), pem, StringComparison.Ordinal))
        {
            return;
        }

        logger.ForContext("path", path).Information("Writing system service public certificate");

        var directory = Path.GetDirectoryName(path);
        if (!string.IsNullOrEmpty(directory))
        {
            Directory.CreateDirectory(directory);
        }

        File.WriteAllText(path, pem);
    }
}
