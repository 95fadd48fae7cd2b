/*
 * Service URI provider that also exposes the Blazor UI base URI.
 */
using TALMEVIO.Http;
namespace TALMEVIO.PersonalPrint.Service.Areas.User.IPC;

public interface IUserServiceUrlProvider : IServiceUriProvider
{
    Uri BlazorUri { get; }
}
