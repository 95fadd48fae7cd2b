/*
 * Adapts one fixed value to IOptionsMonitor. Every name returns that same value, and subscribing
 * to changes throws NotSupportedException, since the value never changes.
 */
using Microsoft.Extensions.Options;

namespace TALMEVIO.PersonalPrint.Service.Configuration;

public class OptionsMonitorWrapper<T>(T value) : IOptionsMonitor<T>
{
    public T Get(string name)
    {
        return value;
    }

    public IDisposable OnChange(
#pragma warning disable S3427
        Action<T, string> listener)
#pragma warning restore S3427
    {
        throw new NotSupportedException();
    }

    public T CurrentValue
    {
        get { return value; }
    }
}
