using System.Net.Http;

namespace TALMEVIO.PersonalPrint.Service.IPC;

/// <summary>
/// Ends a request to the system service after the timeout set on it with
/// <see cref="SetTimeout"/>, with a <see cref="TimeoutException"/> instead of a cancellation. The
/// client's own timeout is infinite, so a request without one waits as long as the service takes.
/// </summary>
public class TimeoutHandler : DelegatingHandler
{
    private static readonly HttpRequestOptionsKey<TimeSpan?> TimeoutOptionKey = new("Timeout");

    public static void SetTimeout(HttpRequestMessage request, TimeSpan? timeout) =>
        request.Options.Set(TimeoutOptionKey, timeout);

    public static TimeSpan? GetTimeout(HttpRequestMessage request) =>
        request.Options.TryGetValue(TimeoutOptionKey, out var timeout) ? timeout : null;

    protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
    {
        var timeout = GetTimeout(request);
        if (timeout is null || timeout == Timeout.InfiniteTimeSpan)
        {
            return await base.SendAsync(request, cancellationToken);
        }

        using var timeoutSource = CancellationTokenSource.CreateLinkedTokenSource(cancellationToken);
        timeoutSource.CancelAfter(timeout.Value);
        try
        {
            return await base.SendAsync(request, timeoutSource.Token);
        }
        catch (OperationCanceledException e) when (!cancellationToken.IsCancellationRequested)
        {
            throw new TimeoutException($"The request to {request.RequestUri} did not complete within {timeout.Value}", e);
        }
    }
}
