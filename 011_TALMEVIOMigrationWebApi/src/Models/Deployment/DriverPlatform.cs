/*
 * Driver architectures, where Unknown is the zero default.
 */
namespace TALMEVIO.Migration.WebApi.Models.Deployment;

public enum DriverPlatform
{
    Unknown,
    x86,
    amd64
}
