/*
 * Searches directory users by a search string and returns the matching directory-service user
 * records.
 */
using TALMEVIO.Gateway.API.Models.DirectoryServices;
using TALMEVIO.PersonalPrint.Service.Http;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Director;

public interface IUserService
{
    /// <summary>
    /// The return type is fully qualified because User is also a segment of this namespace.
    /// </summary>
    Task<IEnumerable<TALMEVIO.Gateway.API.Models.DirectoryServices.User>> SearchUsersAsync(string search);
}
