/*
 * Numbers notification levels from None at 0 up to AllEvents at 5.
 */
namespace TALMEVIO.VPSX
{
    public enum VpsxNotificationLevel
    {
        None = 0,
        InterventionRequired = 1,
        Errors = 2,
        PrintCompletion = 3,
        StatusChanges = 4,
        AllEvents = 5
    }
}
