using System.Net.Http;
using TALMEVIO.Http;
using TALMEVIO.PersonalPrint.Service.Models.VSPA;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.IPC;

/// <summary>
/// Ties the base JSON client to the user service URL and serializer.
/// </summary>
public class UserServiceClient : JsonWebServiceClient, IUserServiceClient
{
    public UserServiceClient(HttpClient httpClient,
                             IUserServiceUrlProvider serviceUriProvider,
                             IUserServiceJsonObjectSerializer jsonObjectSerializer) :
        base(httpClient, serviceUriProvider, jsonObjectSerializer)
    { }

    public async Task<VspaConnectResult> VspaConnectAsync(VspaEvent connectEvent)
    {
        // POST api/user/vspa; an empty reply counts as not processed.
        return await this.PostObjectAsync<VspaEvent, VspaConnectResult>("vspa", connectEvent)
            ?? new VspaConnectResult { Success = false };
    }
}
