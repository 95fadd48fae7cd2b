using TALMEVIO.PersonalPrint.Service.IO;
using Microsoft.Extensions.Configuration;
using TALMEVIO.PersonalPrint.Service.Cryptography;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using Microsoft.Extensions.Configuration.Json;
using TALMEVIO.PersonalPrint.Service.Extensions;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Cryptography;

/// <summary>
/// Helper to allow validation of self-signed code signing certificates used by the system service.
/// </summary>
///
/// <see cref="https://learn.microsoft.com/en-us/aspnet/core/signalr/security#ssl-with-self-signed-certificates"/>
internal static class SystemServiceCertificateValidationHelper
{
    /// <summary>
    /// Builds the HttpClient-style callback, ignoring chain and policy errors because the system
    /// service certificate is self-signed and is matched exactly instead.
    /// </summary>
    public static Func<HttpRequestMessage, X509Certificate2, X509Chain, SslPolicyErrors, bool> BuildCustomServiceCertificateValidation(
        IConfiguration configuration)
    {
        return (request, remoteCertificate, chain, sslPolicyErrors) =>
        {
            // The path is read from configuration on every handshake, so a changed setting takes
            // effect without a restart.
            var systemServiceCertificatePath = configuration.GetSystemServicePublicCertificatePath();
            return SystemServiceCertificateValidation(systemServiceCertificatePath: systemServiceCertificatePath, remoteCertificate: remoteCertificate, request: request);
        };
    }

    /// <summary>
    /// WebSocket variant of the same check; a missing certificate throws instead of returning
    /// false.
    /// </summary>
    public static RemoteCertificateValidationCallback BuildCustomWebSocketCertificateValidation(
        IConfiguration configuration)
    {
        return (sender, certificate, chain, sslPolicyErrors) =>
        {
            var systemServiceCertificatePath = configuration.GetSystemServicePublicCertificatePath();
            return SystemServiceCertificateValidation(systemServiceCertificatePath: systemServiceCertificatePath, remoteCertificate: new X509Certificate2(certificate ?? throw new ArgumentNullException(nameof(certificate))));
        };
    }

    /// <summary>
    /// Checks the passed remote certificate, against the system service certificate path, returns true or false as to whether the
    /// remote certificate is equal to the system service certificate.
    /// </summary>
    private static bool SystemServiceCertificateValidation(
        string systemServiceCertificatePath,
        X509Certificate remoteCertificate,
        HttpRequestMessage? request = null)
    {
        // The file is reloaded for each call; a missing or unreadable file throws out of the
        // callback.
        var systemServiceCertificate = new X509Certificate2(X509Certificate.CreateFromCertFile(systemServiceCertificatePath));

        // Equality compares the certificate itself, so only the exact pinned certificate passes,
        // not another one issued by the same issuer.
        return remoteCertificate is not null &&
               systemServiceCertificate.RawData.AsSpan().SequenceEqual(remoteCertificate.GetRawCertData());
    }
}
