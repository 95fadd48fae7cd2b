/*
 * DSR settings whose initial values come from the nested Defaults class, so any property absent
 * from bound configuration keeps them: gateway DSR, local release and delete-if-local-only are on,
 * the status interval is 30 seconds and the additional time is two hours.
 */
namespace TALMEVIO.PersonalPrint.Service.Configuration.Printing;

public class DsrConfiguration
{
    public bool EnableGatewayDsr { get; set; } = Defaults.EnableGatewayDsr;

    public bool EnableLocalRelease { get; set; } = Defaults.EnableLocalRelease;

    public TimeSpan? StatusInterval { get; set; } = Defaults.StatusInterval;

    public TimeSpan? AdditionalTime { get; set; } = Defaults.AdditionalTime;

    public bool DeleteIfLocalOnly { get; set; } = Defaults.DeleteIfLocalOnly;

    /// <summary>
    /// The two TimeSpan defaults are static readonly rather than const because TimeSpan cannot be a
    /// constant.
    /// </summary>
    internal static class Defaults
    {
        internal const bool EnableGatewayDsr = true;
        internal const bool EnableLocalRelease = true;
        internal const bool DeleteIfLocalOnly = true;
        internal static readonly TimeSpan StatusInterval = TimeSpan.FromSeconds(30);
        internal static readonly TimeSpan AdditionalTime = TimeSpan.FromHours(2);
    }
}
