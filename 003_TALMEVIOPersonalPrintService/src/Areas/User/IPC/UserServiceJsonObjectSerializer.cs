using System.Text.Json;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.IPC;

/// <summary>
/// System.Text.Json serializer with the web defaults the user service's controllers read and
/// write: camelCase names matched case-insensitively, enums as numbers.
/// </summary>
internal class UserServiceJsonObjectSerializer : IUserServiceJsonObjectSerializer
{
    private static readonly JsonSerializerOptions Options = new(JsonSerializerDefaults.Web);

    public string SerializeJson<TObject>(TObject obj)
    {
        return JsonSerializer.Serialize(obj, Options);
    }

    public TObject DeserializeJson<TObject>(string json)
    {
        return JsonSerializer.Deserialize<TObject>(json, Options)!;
    }
}
