/*
 * Asynchronously yields the current VSPA session, or null; forceRefresh defaults to false.
 */
using TALMEVIO.Gateway.API.Models.PrintServer.VSPA;
using TALMEVIO.PersonalPrint.Service.Security;
using Microsoft.Extensions.Options;


namespace TALMEVIO.PersonalPrint.Service.Services.VSPA
{
    public interface IVspaSessionSource
    {
        Task<VspaSession?> GetSessionInfoAsync(bool forceRefresh = false);
    }
}
