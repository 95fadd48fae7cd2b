/*
 * Windows-only contract that accepts a service SessionChangeDescription asynchronously. The
 * SupportedOSPlatform attribute makes the platform analyzer flag calls from code not guarded for
 * Windows.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using System.Runtime.Versioning;
using System.Threading.Tasks;

namespace TALMEVIO.PersonalPrint.Service.Services.Session
{
    [SupportedOSPlatform("windows")]
    public interface IWindowsServiceSessionNotifier
    {
        Task NotifySessionChangedAsync(System.ServiceProcess.SessionChangeDescription changeDescription);
    }
}
