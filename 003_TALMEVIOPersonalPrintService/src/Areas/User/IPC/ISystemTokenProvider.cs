/*
 * Creates a token and returns it as a string.
 */
namespace TALMEVIO.PersonalPrint.Service.Areas.User.IPC;

public interface ISystemTokenProvider
{
    string CreateToken();
}
