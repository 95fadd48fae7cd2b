/*
 * Carries the countdown value passed to each shutdown-pending notification.
 */
namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Lifetime;

public class ShutdownPendingEvent : EventArgs
{
    public int SecondsRemaining { get; set; }
}
