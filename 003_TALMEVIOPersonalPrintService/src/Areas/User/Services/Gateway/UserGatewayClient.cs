using TALMEVIO.Gateway.API.Client;
using TALMEVIO.Http;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Gateway;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Gateway;

/// <summary>
/// The gateway client of the user service; it calls the gateway as the signed-in user (the
/// token handler of its HttpClient supplies the user's access token).
/// </summary>
public class UserGatewayClient : JsonWebServiceClient, IGatewayClient
{
    public UserGatewayClient(
        HttpClient httpClient,
        IGatewayUrlProvider serviceUriProvider,
        IGatewayJsonObjectSerializer jsonObjectSerializer) :
        base(httpClient, serviceUriProvider, jsonObjectSerializer)
    {
    }
}
