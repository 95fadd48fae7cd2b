using TALMEVIO.Http;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Director;

/// <summary>
/// Base address of the Personal Print Director.
/// </summary>
public interface IDirectorUriProvider : IServiceUriProvider
{
}
