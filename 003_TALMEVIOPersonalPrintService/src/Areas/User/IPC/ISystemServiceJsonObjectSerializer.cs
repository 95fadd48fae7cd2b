using TALMEVIO.Http;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.IPC;

/// <summary>
/// JSON serializer for system service calls.
/// </summary>
public interface ISystemServiceJsonObjectSerializer : IJsonObjectSerializer
{
}
