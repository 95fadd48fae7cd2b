using TALMEVIO.Gateway.API.Client;
using TALMEVIO.Http;
using System.Net.Http;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Gateway;

/// <summary>
/// A client for the Gateway (Sys) API.
/// Works and is available, regardless of whether the user is considered to be logged in.
/// </summary>
public class SystemGatewayClient : JsonWebServiceClient, ISystemGatewayClient
{
    /// <summary>
    /// No behaviour of its own beyond the base client. The separate type lets dependency injection
    /// tell it apart from user-scoped clients.
    /// </summary>
    public SystemGatewayClient(
        HttpClient httpClient,
        IGatewayUrlProvider serviceUriProvider,
        IGatewayJsonObjectSerializer jsonObjectSerializer) : 
        base(httpClient, serviceUriProvider, jsonObjectSerializer)
    {
    }
}

/// <summary>
/// A client for the Gateway (Sys) API with Audit context.
/// Works and is available, regardless of whether the user is considered to be logged in.
/// </summary>
public class AuditSystemGatewayClient : JsonWebServiceClient, IAuditSystemGatewayClient
{
    /// <summary>
    /// Same shape as SystemGatewayClient. It is a distinct type so audit calls can be registered
    /// with their own HttpClient.
    /// </summary>
    public AuditSystemGatewayClient(
        HttpClient httpClient,
        IGatewayUrlProvider serviceUriProvider,
        IGatewayJsonObjectSerializer jsonObjectSerializer) : 
        base(httpClient, serviceUriProvider, jsonObjectSerializer)
    {
    }
}
