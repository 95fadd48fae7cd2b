using TALMEVIO.Gateway.API.Client;
using TALMEVIO.Gateway.API.Client.DirectoryServices;
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.Director;
using DirectoryUser = TALMEVIO.Gateway.API.Models.DirectoryServices.User;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Gateway;

/// <summary>
/// Searches the gateway's directory users by name, display name or e-mail.
/// </summary>
public class GatewayUserService : IUserService
{
    private readonly IGatewayClient _gatewayClient;

    public GatewayUserService(IGatewayClient gatewayClient)
    {
        _gatewayClient = gatewayClient;
    }

    public async Task<IEnumerable<DirectoryUser>> SearchUsersAsync(string search)
    {
        if (string.IsNullOrEmpty(search))
        {
            return Array.Empty<DirectoryUser>();
        }

        // The directory user endpoint takes no search text, so the match is made here, ignoring
        // case.
        var users = await _gatewayClient.GetDirectoryServicesUsersAsync();
        return users
            .Where(u => Contains(u.Name, search) || Contains(u.DisplayName, search) || Contains(u.Email, search))
            .ToPersonalPrint()!;
    }

    private static bool Contains(string? value, string search) =>
        value?.Contains(search, StringComparison.OrdinalIgnoreCase) == true;
}
