/*
 * Supplies the user's profile as one UserProfileData object. With no parameter, the implementation
 * must decide from its own context whose profile to return.
 */
using TALMEVIO.Gateway.API.Models.UserProfile;
using TALMEVIO.PersonalPrint.Service.Http;
using TALMEVIO.PersonalPrint.Service.Models.User;
using IdentityModel.Client;
using Microsoft.Extensions.Options;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using System.Net.Http.Headers;
using TALMEVIO.PersonalPrint.Service.Security;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Caching.Distributed;
using System.Text.Json;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Director;

public interface IProfileService
{
    Task<UserProfileData> GetProfileAsync();
}
