/*
 * Keys for agent timing settings; Unknown is zero and therefore the default.
 */
namespace TALMEVIO.Migration.WebApi.Models.Configuration
{
    public enum AgentConfigTimes
    {
        Unknown = 0,
        SecondsBetweenScansSuccess = 1,
        SecondsBetweenScansFail = 2,
        SecondsBetweenConfigUpdatesSuccess = 3,
        SecondsBetweenConfigUpdatesFail = 4
    }
}
