using TALMEVIO.Http;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Director;

/// <summary>
/// JSON client of the Personal Print Director web API. The calls themselves are the
/// JsonWebServiceClient extension methods (GetObjectAsync, PostObjectAsync, ...).
/// </summary>
public interface IDirectorClient : IJsonWebServiceClient
{
}
