/*
 * Wraps a single IPPClient built from the injected HttpClient. Every callback passed to
 * UseIppClientAsync receives that same client instance.
 */
using System.Net.Http;
using TALMEVIO.IPP;

namespace TALMEVIO.PersonalPrint.Service.Services.Print.IPP;

internal class IPPClientProvider : IIPPClientProvider
{
    private readonly IPPClient _ippClient;

    public IPPClientProvider(HttpClient httpClient)
    {
        _ippClient = new IPPClient(httpClient);
    }

    public async Task UseIppClientAsync(Func<IIPPClient, Task> func, CancellationToken cancellationToken = default)
    {
        await func(_ippClient);
    }

    public async Task<TResult> UseIppClientAsync<TResult>(Func<IIPPClient, Task<TResult>> func,
        CancellationToken cancellationToken = default)
    {        
        var result = await func(_ippClient);
        return result;
    }
}
