/*
 * Whether the user service runs on logon and for existing sessions, both on by default, each with
 * an optional delay.
 */
namespace TALMEVIO.PersonalPrint.Service.Configuration;

public class WindowsSessionEventsConfig
{
    public bool RunUserServiceOnLogon { get; set; } = true;
    public TimeSpan? UserServiceLogonDelay { get; set; }

    public bool RunUserServiceForExistingSessions { get; set; } = true;
    public TimeSpan? ExistingSessionDelay { get; set; }
}
