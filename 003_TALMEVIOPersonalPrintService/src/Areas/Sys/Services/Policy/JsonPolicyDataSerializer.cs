using System.Text.Json;
using TALMEVIO.PersonalPrint.Service.Models.Print.Policy;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Policy;

/// <summary>
/// Reads policy data stored as JSON.
/// </summary>
internal class JsonPolicyDataSerializer : IPolicyDataSerializer
{
    public string FileFormat => "json";

    public async Task<PolicyData?> ReadPolicyDataAsync(Stream stream)
        => await JsonSerializer.DeserializeAsync<PolicyData>(stream, Constants.JsonSerializerOptions);
}
