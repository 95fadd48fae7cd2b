/*
 * Handles one VSPA event of a given type for a session.
 */
using System.Threading.Tasks;
using TALMEVIO.Gateway.API.Models.PrintServer.VSPA;
using TALMEVIO.PersonalPrint.Service.Models.VSPA;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.VSPA;

public interface IVspaService
{
    Task ProcessEventAsync(VspaSession session, VspaEventType eventType);
}
