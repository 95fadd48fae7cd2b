using TALMEVIO.Http;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.IPC;

/// <summary>
/// JSON client for the system service, addressed through <see cref="ISystemServiceUrlProvider"/>.
/// </summary>
public interface ISystemServiceClient : IJsonWebServiceClient
{
}
