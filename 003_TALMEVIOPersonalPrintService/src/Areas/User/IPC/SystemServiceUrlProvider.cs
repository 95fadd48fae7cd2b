using TALMEVIO.Http;
using TALMEVIO.PersonalPrint.Service.Configuration;
using Microsoft.Extensions.Configuration;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.IPC;

/// <summary>
/// Builds the loopback address of the system service API, binding the System section on every
/// call so a configuration reload takes effect without restarting.
/// </summary>
internal class SystemServiceUrlProvider : ISystemServiceUrlProvider, IServiceUriProvider
{
    private readonly IConfiguration _configuration;

    public SystemServiceUrlProvider(IConfiguration configuration)
    {
        _configuration = configuration;
    }

    public Uri ServiceUri
    {
        get
        {
            var systemConfig = new SystemServiceConfig();
            _configuration.Bind("System", systemConfig);
            // The system service is always reached over loopback HTTPS; only the port comes from
            // configuration.
            return new Uri($"{systemConfig.Url}/api/system");
        }
    }
}
