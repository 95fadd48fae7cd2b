using System;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;
using TALMEVIO.Gateway.API.Models.AppIntegrations;

namespace TALMEVIO.Gateway.API.Serialization
{
    /// <summary>
    /// Reads an <see cref="AppIntegration"/> as the class its "appType" calls for (Azure gives
    /// <see cref="AzureIntegration"/>) and writes it with the members of its runtime class.
    /// </summary>
    public class AppIntegrationJsonConverter : JsonConverter<AppIntegration>
    {
        /// <inheritdoc/>
        public override AppIntegration Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            using var doc = JsonDocument.ParseValue(ref reader);
            var root = doc.RootElement;

            var appType = AppIntegrationType.Basic;
            var typeProperty = root.EnumerateObject()
                .FirstOrDefault(p => string.Equals(p.Name, nameof(AppIntegration.AppType), StringComparison.OrdinalIgnoreCase));
            if (typeProperty.Value.ValueKind != JsonValueKind.Undefined)
                appType = typeProperty.Value.Deserialize<AppIntegrationType>(options);

            var type = appType == AppIntegrationType.Azure ? typeof(AzureIntegration) : typeof(AppIntegration);
            return (AppIntegration)root.Deserialize(type, WithoutSelf(options));
        }

        /// <inheritdoc/>
        public override void Write(Utf8JsonWriter writer, AppIntegration value, JsonSerializerOptions options)
        {
            JsonSerializer.Serialize(writer, value, value.GetType(), WithoutSelf(options));
        }

        /// <summary>
        /// The same options without this converter, so the base class is (de)serialized by the
        /// default object handling instead of coming back here.
        /// </summary>
        private static JsonSerializerOptions WithoutSelf(JsonSerializerOptions options)
        {
            var copy = new JsonSerializerOptions(options);
            foreach (var converter in copy.Converters.OfType<AppIntegrationJsonConverter>().ToList())
                copy.Converters.Remove(converter);
            return copy;
        }
    }
}
