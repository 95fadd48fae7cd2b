/*
 * Message kinds for configuration problems; ServerXDown is the zero default.
 */
namespace TALMEVIO.PersonalPrint.Service.Shared
{
    public enum ConfigMessageType
    {
        ServerXDown,
        DirectorDown,
        AnyFailure,
        InvalidConfiguration
    }
}
