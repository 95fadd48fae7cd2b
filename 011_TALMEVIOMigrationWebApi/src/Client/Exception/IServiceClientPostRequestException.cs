/*
 * Gives access to the request and response for failures raised after a reply arrived.
 */
using System.Net.Http;

namespace TALMEVIO.Migration.WebApi.Client.Exception
{
    public interface IServiceClientPostRequestException
    {
        HttpRequestMessage Request { get; }

        HttpResponseMessage Response { get; }
    }
}
