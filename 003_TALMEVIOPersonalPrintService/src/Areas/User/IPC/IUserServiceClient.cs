/*
 * JSON web service client for the user service, adding a VSPA connect call.
 */
using TALMEVIO.Http;
using TALMEVIO.PersonalPrint.Service.Http;
using TALMEVIO.PersonalPrint.Service.Models.VSPA;
namespace TALMEVIO.PersonalPrint.Service.Areas.User.IPC;

public interface IUserServiceClient : IJsonWebServiceClient
{
    Task<VspaConnectResult> VspaConnectAsync(VspaEvent connectEvent);

}
