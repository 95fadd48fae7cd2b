using TALMEVIO.Http;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Director;

/// <summary>
/// JSON serializer for Director API calls.
/// </summary>
public interface IDirectorJsonObjectSerializer : IJsonObjectSerializer
{
}
