using TALMEVIO.Gateway.API.Client;
using System.Net.Http;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Gateway;

/// <inheritdoc cref="IGatewayBootstrapClient"/>
internal class GatewayBootstrapClient(HttpClient httpClient, IGatewayUrlProvider serviceUriProvider, IGatewayJsonObjectSerializer jsonObjectSerializer)
    : GatewayClient(httpClient, serviceUriProvider, jsonObjectSerializer), IGatewayBootstrapClient
{
}
