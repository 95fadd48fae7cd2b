using System;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;
using TALMEVIO.Gateway.API.Models.AppIntegrations;

namespace TALMEVIO.Gateway.API.Serialization
{
    /// <summary>
    /// Reads an <see cref="AppIntegrationUser"/> and writes it with the members of its runtime
    /// class, so a subclass instance keeps its own members.
    /// </summary>
    public class AppIntegrationUserJsonConverter : JsonConverter<AppIntegrationUser>
    {
        /// <inheritdoc/>
        public override AppIntegrationUser Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            return JsonSerializer.Deserialize<AppIntegrationUser>(ref reader, WithoutSelf(options));
        }

        /// <inheritdoc/>
        public override void Write(Utf8JsonWriter writer, AppIntegrationUser value, JsonSerializerOptions options)
        {
            JsonSerializer.Serialize(writer, value, value.GetType(), WithoutSelf(options));
        }

        /// <summary>
        /// The same options without this converter, so the class is (de)serialized by the default
        /// object handling instead of coming back here.
        /// </summary>
        private static JsonSerializerOptions WithoutSelf(JsonSerializerOptions options)
        {
            var copy = new JsonSerializerOptions(options);
            foreach (var converter in copy.Converters.OfType<AppIntegrationUserJsonConverter>().ToList())
                copy.Converters.Remove(converter);
            return copy;
        }
    }
}
