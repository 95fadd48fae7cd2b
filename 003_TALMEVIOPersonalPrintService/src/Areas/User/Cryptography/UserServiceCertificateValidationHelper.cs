using TALMEVIO.PersonalPrint.Service.IO;
using Microsoft.Extensions.Configuration;
using TALMEVIO.PersonalPrint.Service.Cryptography;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using Microsoft.Extensions.Configuration.Json;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Cryptography;

/// <summary>
/// Helper to allow validation of self-signed code signing certificates used by the user service.
/// Only accepts loopback traffic presenting the user service certificate stored on this machine.
/// </summary>
///
/// <see cref="https://learn.microsoft.com/en-us/aspnet/core/signalr/security#ssl-with-self-signed-certificates"/>
internal static class UserServiceCertificateValidationHelper
{
    /// <summary>
    /// The callback rereads the client config file on every handshake, so a rotated certificate is
    /// picked up without a restart.
    /// </summary>
    public static Func<HttpRequestMessage, X509Certificate2, X509Chain, SslPolicyErrors, bool> BuildCustomServiceCertificateValidation()
    {
        return (request, remoteCertificate, chain, sslPolicyErrors) =>
        {
            var builder = new ConfigurationBuilder()
                .AddJsonFile(PathHelper.GetPersonalPrintManagerClientConfigPath());
            var config = builder.Build();
            // Any failure, such as a missing file, a missing "cert" entry or bad base64, falls to
            // the false return below.
            try 
            {
                // Trust base64 certificate across requests to the user service running on this machine
                var userServiceOnThisDeviceCertificate = new X509Certificate2(Convert.FromBase64String(config["cert"]));
                
                // All three must hold: the user service OID, a loopback host when a request is
                // known, and an exact match with the stored certificate.
                return (remoteCertificate.HasOid(ServiceOid.PersonalPrintUserServiceCertificateOid)
                    && (request is null || request.RequestUri?.Host is "localhost" or "127.0.0.1")
                    && remoteCertificate.RawData.AsSpan().SequenceEqual(userServiceOnThisDeviceCertificate.RawData)) ;
            }
            catch (Exception)
            {
                // Certificate was not found
            }

            return false;
        };
    }
}
