using TALMEVIO.Http;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Gateway;

/// <summary>
/// JSON serializer for Gateway API calls.
/// </summary>
public interface IGatewayJsonObjectSerializer : IJsonObjectSerializer
{
}
