/*
 * Searches directory users through the director by a search string placed in the URL path.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using TALMEVIO.Http;
using Microsoft.Extensions.Logging;
using DirectoryUser = TALMEVIO.Gateway.API.Models.DirectoryServices.User;


namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Director;

internal class UserService : IUserService
{
    private const string RemoteServicePath = "api/users/search";

    private readonly IDirectorClient _directorClient;

    public UserService(IDirectorClient directorClient)
    {
        _directorClient = directorClient;
    }

    public async Task<IEnumerable<DirectoryUser>> SearchUsersAsync(string search)
    {
        // Null or shorter than 3 characters returns an empty array without a request; "ab" returns
        // nothing, while "abc" is sent.
        if (search == null || search.Length < 3)
        {
            return System.Array.Empty<DirectoryUser>();
        }

        // Escaping keeps the term in one path segment, so "a/b" is sent as "a%2Fb".
        search = System.Uri.EscapeDataString(search);
        var users = await _directorClient.GetObjectsAsync<DirectoryUser>($"api/users/search/{search}");
        return users;
    }
}
