/*
 * Sets how often a workstation action repeats; OnlyOnce is the zero default.
 */
namespace TALMEVIO.Migration.WebApi.Models.Configuration
{
    public enum WorkstationActionSchedule
    {
        OnlyOnce = 0,
        OnceADay = 1,
        OnceAWeek = 2,
        EveryTime = 3
    }
}
