using System.Text.Json;
using TALMEVIO.PersonalPrint.Service.Models.Print.Policy;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Policy;

/// <summary>
/// Reads printer commands stored as JSON (Gateway).
/// </summary>
internal class JsonPolicyCommandsSerializer : IPolicyCommandsSerializer
{
    public string FileFormat => "json";

    public async Task<PolicyPrinterCommands?> ReadPolicyCommandsAsync(Stream stream)
        => await JsonSerializer.DeserializeAsync<PolicyPrinterCommands>(stream, Constants.JsonSerializerOptions);
}
