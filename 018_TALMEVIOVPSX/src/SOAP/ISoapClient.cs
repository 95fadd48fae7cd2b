/*
 * Sends a typed request to a Uri and returns the typed response, and exposes the current
 * SessionId.
 */
namespace TALMEVIO.VPSX.SOAP;

public interface ISoapClient
{
    string SessionId { get; }

    Task<TResponse> SendRequestAsync<TRequest, TResponse>(Uri uri, TRequest request, CancellationToken cancellationToken = default)
        where TRequest : class
        where TResponse : class;
}
