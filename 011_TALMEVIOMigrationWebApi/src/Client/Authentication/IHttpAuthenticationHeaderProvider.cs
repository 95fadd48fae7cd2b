/*
 * Lets ServiceClient sign every outgoing request and check every successful response before its
 * body is read.
 */
using System.Net.Http;

namespace TALMEVIO.Migration.WebApi.Client.Authentication
{
    public interface IHttpAuthenticationHeaderProvider
    {
        Task<HttpRequestMessage> AddAuthenticationHeaders(HttpRequestMessage request);
        Task<HttpResponseMessage> ValidateAuthenticationHeaders(HttpResponseMessage response);
    }
}
