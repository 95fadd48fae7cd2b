/*
 * Bit flags for default driver protocols: IPP is 1, LPR is 2, both together are 3, and Unknown is
 * 0.
 */
namespace TALMEVIO.Migration.WebApi.Models.Deployment;

[Flags]
public enum DriverDefaultProtocol
{
    Unknown,
    IPP = 1 << 0,
    LPR = 1 << 1
}
