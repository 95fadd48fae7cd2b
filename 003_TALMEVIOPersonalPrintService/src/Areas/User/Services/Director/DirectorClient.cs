using System.Net.Http;
using TALMEVIO.Http;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Director;

/// <summary>
/// Ties the base JSON client to the Director URL and serializer; the licence check and the
/// access token are added by the handlers of its HttpClient.
/// </summary>
public class DirectorClient : JsonWebServiceClient, IDirectorClient
{
    public DirectorClient(HttpClient httpClient,
                          IDirectorUriProvider serviceUriProvider,
                          IDirectorJsonObjectSerializer jsonObjectSerializer) :
        base(httpClient, serviceUriProvider, jsonObjectSerializer)
    { }
}
