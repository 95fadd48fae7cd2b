using System.Text.Json;
using TALMEVIO.Http;
using TALMEVIO.PersonalPrint.Service.IO;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Gateway;

/// <summary>
/// Supplies the bootstrap access token from the bootstrap file placed by the installer.
/// </summary>
internal class GatewayBootstrapTokenProvider : IAccessTokenProvider
{
    public async Task<string?> GetAccessTokenAsync()
    {
        var file = await GatewayBootstrapFile.ReadAsync(PathHelper.GetSystemServiceBootstrapPath());
        return file?.AccessToken;
    }
}

/// <summary>
/// Contents of the bootstrap file.
/// </summary>
internal class GatewayBootstrapFile
{
    /// <summary>
    /// The access token that allows this service to register with the Gateway.
    /// </summary>
    public string? AccessToken { get; set; }

    /// <summary>
    /// Null when the file does not exist.
    /// </summary>
    internal static async Task<GatewayBootstrapFile?> ReadAsync(string path)
    {
        if (!File.Exists(path))
        {
            return null;
        }

        await using var stream = File.OpenRead(path);
        return await JsonSerializer.DeserializeAsync<GatewayBootstrapFile>(stream, Constants.JsonSerializerOptions);
    }
}
