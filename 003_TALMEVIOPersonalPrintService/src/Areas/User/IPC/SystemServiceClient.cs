/*
 * Typed JSON web service client for the system service, with every behaviour inherited from
 * JsonWebServiceClient and configured by the injected system service URL provider and serializer.
 */
using System.Net.Http;
using TALMEVIO.Http;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.IPC;

public class SystemServiceClient : JsonWebServiceClient, ISystemServiceClient
{
    public SystemServiceClient(HttpClient httpClient, 
                               ISystemServiceUrlProvider serviceUriProvider, 
                               ISystemServiceJsonObjectSerializer jsonObjectSerializer) : 
        base(httpClient, serviceUriProvider, jsonObjectSerializer)
    { }
}
