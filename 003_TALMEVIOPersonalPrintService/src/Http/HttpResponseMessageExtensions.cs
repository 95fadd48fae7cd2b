using System.Net.Http;
using System.Text.Json;
using System.Text.Json.Serialization;
using TALMEVIO.Http;

namespace TALMEVIO.PersonalPrint.Service.Http;

public static class HttpResponseMessageExtensions
{
    /// <summary>
    /// camelCase or PascalCase names, enums as names or numbers.
    /// </summary>
    private static readonly JsonSerializerOptions Options = new(JsonSerializerDefaults.Web)
    {
        Converters = { new JsonStringEnumConverter() }
    };

    /// <summary>
    /// Keeps the response and, when its status is a success, its JSON body read as
    /// <typeparamref name="TResult"/>; an error response is not read.
    /// </summary>
    public static async Task<DeserializedHttpResponseMessage<TResult>> DeserializeAsync<TResult>(this HttpResponseMessage message) where TResult : class
    {
        ArgumentNullException.ThrowIfNull(message);

        var result = new DeserializedHttpResponseMessage<TResult> { ResponseMessage = message };
        if (message.IsSuccessStatusCode)
        {
            var content = await message.Content.ReadAsStringAsync();
            result.DeserializedContent = string.IsNullOrWhiteSpace(content) ? null : JsonSerializer.Deserialize<TResult>(content, Options);
        }

        return result;
    }
}
