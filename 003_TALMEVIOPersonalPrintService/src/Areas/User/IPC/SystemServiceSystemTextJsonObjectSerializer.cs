using TALMEVIO.Gateway.API.Client.Serialization;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.IPC;

/// <summary>
/// System.Text.Json serializer with the Gateway API's default options, since the system service
/// passes gateway models through.
/// </summary>
internal class SystemServiceSystemTextJsonObjectSerializer : DefaultJsonObjectSerializer, ISystemServiceJsonObjectSerializer
{
}
