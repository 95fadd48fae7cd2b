namespace TALMEVIO.Migration.WebApi.Models.Scheduling;

/// <summary>
/// All supported values of a scheduling method type. For complex schedules, use a CRON string.
/// </summary>
public enum SchedulingType
{
    /// <summary>Use none/disabled to ensure a schedule is never operational.(Default)</summary>
    None = 0,
    /// <summary>Time between starts so long as the routine is not old and in progress.</summary>
    TimeBetweenStart = 1,
    /// <summary>Time between completion.</summary>
    TimeBetweenCompletion = 2,
}
