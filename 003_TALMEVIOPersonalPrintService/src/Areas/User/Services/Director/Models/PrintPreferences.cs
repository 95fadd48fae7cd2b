/*
 * Print preferences of one directory user: auto-release on authentication, the maximum number of
 * jobs auto-released, queue time and retain time. Each setting is paired with a limits object,
 * preset here, that gives its default, whether it can be edited and, for integers, its range.
 */
using TALMEVIO.Gateway.API.Models.Limits;
using DirectoryModels = TALMEVIO.Gateway.API.Models.DirectoryServices;


namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Director.Models;

public class PrintPreferences
{
    public long Id { get; set; }

    public DirectoryModels.User? User { get; set; }

    public long UserId { get; set; }

    public bool AutoReleaseJobsOnAuth { get; set; }

    public int AutoReleaseMaxJobs { get; set; }

    public int QueueTime { get; set; }

    public int RetainTime { get; set; }

    public BooleanValueLimits AutoReleaseJobsOnAuthLimits { get; set; } = new()
    {
        DefaultValue = false,
        IsEditable = true
    };

    /// <summary>
    /// Auto-release maximum defaults to 10 and may range from 1 to 100.
    /// </summary>
    public IntegerValueLimits AutoReleaseMaxLimits { get; set; } = new()
    {
        DefaultValue = 10,
        IsEditable = true,
        MinValue = 1,
        MaxValue = 100
    };

    /// <summary>
    /// Queue time defaults to 0 and may range from -1 to 720.
    /// </summary>
    public IntegerValueLimits QueueTimeLimits { get; set; } = new()
    {
        DefaultValue = 0,
        IsEditable = true,
        MinValue = -1,
        MaxValue = 720
    };

    /// <summary>
    /// Retain time defaults to 0 and may range from -1 to 168.
    /// </summary>
    public IntegerValueLimits RetainTimeLimits { get; set; } = new()
    {
        DefaultValue = 0,
        IsEditable = true,
        MinValue = -1,
        MaxValue = 168
    };
}
