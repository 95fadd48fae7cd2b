// Stand-in for the cloud gateway's TLS certificate: with Gateway:Https the gateway stand-in serves
// HTTPS (the program's JwtBearer reads the OIDC metadata over HTTPS only) with a self-signed
// certificate for 127.0.0.1/localhost, made once and kept next to the program so it can be trusted.
// The Microsoft sign-in stand-in makes its certificate for login.microsoftonline.com here too.
using System.Net;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;

namespace TALMEVIO.Stubs.Gateway;

public static class GatewayCertificate
{
    /// <summary>Loads {path}.pfx, or creates it and {path}.crt (PEM, to add to the trusted CAs) for host (an IP address with localhost, or a DNS name).</summary>
    public static X509Certificate2 LoadOrCreate(string path, string host = "127.0.0.1", string standIn = "Gateway")
    {
        var full = Path.IsPathRooted(path) ? path : Path.Combine(AppContext.BaseDirectory, path);
        if (File.Exists(full + ".pfx"))
        {
            return X509CertificateLoader.LoadPkcs12FromFile(full + ".pfx", null);
        }
        using var key = RSA.Create(2048);
        // A subject of its own: trusted stand-in certificates of one same subject are taken for one another.
        var request = new CertificateRequest($"CN={host}, O={standIn} stand-in {Guid.NewGuid():N}", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1);
        var san = new SubjectAlternativeNameBuilder();
        if (IPAddress.TryParse(host, out var address))
        {
            san.AddIpAddress(address);
        }
        san.AddDnsName(address != null ? "localhost" : host);
        request.CertificateExtensions.Add(san.Build());
        request.CertificateExtensions.Add(new X509BasicConstraintsExtension(true, false, 0, true));
        request.CertificateExtensions.Add(new X509KeyUsageExtension(X509KeyUsageFlags.DigitalSignature | X509KeyUsageFlags.KeyEncipherment | X509KeyUsageFlags.KeyCertSign, true));
        request.CertificateExtensions.Add(new X509EnhancedKeyUsageExtension([new Oid("1.3.6.1.5.5.7.3.1")], false));
        using var cert = request.CreateSelfSigned(DateTimeOffset.UtcNow.AddDays(-1), DateTimeOffset.UtcNow.AddYears(5));
        Directory.CreateDirectory(Path.GetDirectoryName(full)!);
        File.WriteAllBytes(full + ".pfx", cert.Export(X509ContentType.Pkcs12));
        File.WriteAllText(full + ".crt", cert.ExportCertificatePem());
        return X509CertificateLoader.LoadPkcs12FromFile(full + ".pfx", null);
    }
}
