using TALMEVIO.Gateway.API.Client.Serialization;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Gateway;

/// <summary>
/// System.Text.Json serializer with the Gateway API's default options.
/// </summary>
internal class GatewaySystemTextJsonObjetSerializer : DefaultJsonObjectSerializer, IGatewayJsonObjectSerializer
{
}
