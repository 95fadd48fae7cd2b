/*
 * Outcome of starting a user service; AlreadyRunning is the zero default.
 */
namespace TALMEVIO.PersonalPrint.Service.Models.Sys
{
    public enum UserServiceStartState
    {
        AlreadyRunning, Started, FailedToStart
    }
}
