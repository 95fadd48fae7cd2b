/*
 * Binds a flat string dictionary to a settings type through in-memory configuration. Keys like
 * "Claims:0" fill list entries, and null comes back when nothing binds.
 */
using Microsoft.Extensions.Configuration;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Security;

public static class ILoginIdMethodExtensions
{
    public static TConfig ParseConfig<TConfig>(this Dictionary<string, string> values)
    {
        var configRoot = new ConfigurationBuilder()
            .AddInMemoryCollection(values)
            .Build();
        return configRoot.Get<TConfig>();
    }
}
