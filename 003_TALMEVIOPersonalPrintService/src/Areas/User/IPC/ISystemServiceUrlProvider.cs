using TALMEVIO.Http;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.IPC;

/// <summary>
/// Address of the local system service API.
/// </summary>
public interface ISystemServiceUrlProvider : IServiceUriProvider
{
}
