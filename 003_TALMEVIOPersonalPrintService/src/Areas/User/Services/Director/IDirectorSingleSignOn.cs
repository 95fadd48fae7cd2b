/*
 * Attempts Director single sign-on against a URI, returning a DeserializedHttpResponseMessage
 * holding a DirectorAuthenticationResult.
 */
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.Director.Models;
using TALMEVIO.Http;
using TALMEVIO.PersonalPrint.Service.Http;
using System;
using System.Threading.Tasks;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Director;

public interface IDirectorSingleSignOn
{
    Task<DeserializedHttpResponseMessage<DirectorAuthenticationResult>> AttemptAsync(Uri uri);
}
