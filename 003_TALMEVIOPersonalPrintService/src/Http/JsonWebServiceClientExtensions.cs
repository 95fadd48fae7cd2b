/*
 * Convenience wrappers over IJsonWebServiceClient.PostObjectAsync. They always turn on compression
 * and forward the path, body, size threshold and cancellation token. The threshold defaults to
 * 1024, and its meaning is left to the client's implementation. One overload reuses the request
 * type as the response type; the other takes a separate response type.
 */
using System.Threading;
using System.Threading.Tasks;
using TALMEVIO.Http;

namespace TALMEVIO.PersonalPrint.Service.Http;

public static class JsonWebServiceClientExtensions
{
     public static async Task<TObject> PostObjectCompressedAsync<TObject>(
        this IJsonWebServiceClient client,
        string path,
        TObject obj,
        int minCompressSize = 1024,
        CancellationToken cancellationToken = default)
        where TObject : class
    {
        // The response is deserialized as the same type that was sent.
        var rsp = await client.PostObjectAsync<TObject>(
                path,
                obj,
                cancellationToken: cancellationToken,
                enableCompression: true,
                minCompressSize: minCompressSize
            )
            .ConfigureAwait(false);

        return rsp;
    }
     
    public static async Task<TResponse> PostObjectCompressedAsync<TRequest, TResponse>(
        this IJsonWebServiceClient client,
        string path,
        TRequest req,
        int minCompressSize = 1024,
        CancellationToken cancellationToken = default)
        where TRequest : class
        where TResponse : class
    {
        // Takes distinct request and response types, constrained to reference types like the
        // single-type overload.
        var rsp = await client.PostObjectAsync<TRequest, TResponse>(
                path,
                req,
                cancellationToken: cancellationToken,
                enableCompression: true,
                minCompressSize: minCompressSize
            )
            .ConfigureAwait(false);

        return rsp;
    }
}
