/*
 * Reports the terminal info mode in use and asynchronously yields the terminal's name and IP
 * address, each of which may be null.
 */
using TALMEVIO.PersonalPrint.Service.Configuration;
using System.Threading.Tasks;

namespace TALMEVIO.PersonalPrint.Service.Services.VSPA
{
    public interface IVspaTerminalInfoSource
    {
        VspaTerminalInfoMode Mode { get; }
        Task<string?> GetNameAsync(bool forceRefresh = false);
        Task<string?> GetIpAddressAsync(bool forceRefresh = false);
    }
}
