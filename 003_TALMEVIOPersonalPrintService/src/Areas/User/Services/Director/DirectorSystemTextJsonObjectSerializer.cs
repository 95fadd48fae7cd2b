using System.Text.Json;
using System.Text.Json.Serialization;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Director;

/// <summary>
/// System.Text.Json serializer for the Director: camelCase names matched case-insensitively,
/// nulls left out, enums as numbers (as the Director models number them).
/// </summary>
internal class DirectorSystemTextJsonObjectSerializer : IDirectorJsonObjectSerializer
{
    private static readonly JsonSerializerOptions Options = new(JsonSerializerDefaults.Web)
    {
        DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull
    };

    public string SerializeJson<TObject>(TObject obj)
    {
        return JsonSerializer.Serialize(obj, Options);
    }

    public TObject DeserializeJson<TObject>(string json)
    {
        return JsonSerializer.Deserialize<TObject>(json, Options)!;
    }
}
