using System.Security.Cryptography;

namespace TALMEVIO.PersonalPrint.Service.Cryptography;

/// <summary>
/// Marks the certificates this service creates for itself, so each service finds its own
/// certificate in a store and a client can tell it apart from any other certificate. The values
/// are UUID-based object identifiers (arc 2.25), which need no registration.
/// </summary>
internal static class ServiceOid
{
    internal static readonly Oid PersonalPrintSystemServiceCertificateOid =
        new("2.25.245647618468659606526125838897910975694", "Personal Print System Service");

    internal static readonly Oid PersonalPrintUserServiceCertificateOid =
        new("2.25.336240046085491668751071289291595743121", "Personal Print User Service");
}
