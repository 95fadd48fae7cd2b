/*
 * Gives access to the error code, message and version reported inside a response body.
 */
using System.Net.Http;

namespace TALMEVIO.Migration.WebApi.Client.Exception
{
    public interface IServiceErrorException
    {
        string ErrorCode { get; }
        string ErrorMessage { get; }
        string Version { get; }
    }
}
