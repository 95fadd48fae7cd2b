namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Gateway;

using TALMEVIO.Gateway.API.Client;
using TALMEVIO.Http;
using System.Net.Http;

/// <inheritdoc cref="IUserPassThruGatewayClient"/>
internal class UserPassThruGatewayClient(HttpClient httpClient, IGatewayUrlProvider serviceUriProvider, IGatewayJsonObjectSerializer jsonObjectSerializer)
    : JsonWebServiceClient(httpClient, serviceUriProvider, jsonObjectSerializer), IUserPassThruGatewayClient
{
}
