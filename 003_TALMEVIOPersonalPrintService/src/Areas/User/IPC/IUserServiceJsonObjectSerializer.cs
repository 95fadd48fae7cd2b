using TALMEVIO.Http;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.IPC;

/// <summary>
/// JSON serializer for user service calls.
/// </summary>
public interface IUserServiceJsonObjectSerializer : IJsonObjectSerializer
{
}
