/*
 * Supplies an authentication key as a string.
 */
namespace TALMEVIO.PersonalPrint.Service.Areas.User.IPC;

public interface ISystemTokenKeyProvider
{
    string GetAuthKey();
}
