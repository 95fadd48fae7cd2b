namespace TALMEVIO.PersonalPrint.Service.Configuration;

/// <summary>
/// "Http": timeout and retries of the requests to the Gateway.
/// </summary>
public class HttpConfigModel
{
    public TimeSpan Timeout { get; set; } = TimeSpan.FromSeconds(100);

    public bool IsConnectionRetryEnabled { get; set; } = true;

    public bool IsHttpStatusCodeRetryEnabled { get; set; } = true;

    /// <summary>
    /// Waits between retries; null uses the built-in intervals.
    /// </summary>
    public List<TimeSpan>? RetryIntervals { get; set; }

    /// <summary>
    /// HTTP status codes that are retried; null uses the built-in list.
    /// </summary>
    public List<int>? StatusCodesToRetry { get; set; }
}
