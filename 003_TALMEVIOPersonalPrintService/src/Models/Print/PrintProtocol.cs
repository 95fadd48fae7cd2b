/*
 * Protocols that IPrintSubmitter.Protocol reports; IPP is the zero default.
 */
namespace TALMEVIO.PersonalPrint.Service.Models.Print
{
    public enum PrintProtocol
    {
        IPP, IPPS, LRSQ, DirectIP, DirectLPR, LPR, DirectIPP, DirectIPPS, DirectSecureRelease
    }
}
