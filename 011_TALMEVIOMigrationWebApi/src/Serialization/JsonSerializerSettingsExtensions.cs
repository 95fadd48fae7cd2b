/*
 * Applies the service's shared JSON settings in place and returns the same instance for chaining.
 * Reference loops are skipped, property names are camel-cased and null values are written.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace TALMEVIO.Migration.WebApi.Serialization
{
    public static class JsonSerializerSettingsExtensions
    {
        public static JsonSerializerSettings ApplyServiceJsonSerializerSettings(this JsonSerializerSettings settings)
        {
            settings.ReferenceLoopHandling = ReferenceLoopHandling.Ignore;
            settings.ContractResolver = new CamelCasePropertyNamesContractResolver();
            settings.NullValueHandling = NullValueHandling.Include;

            return settings;
        }
    }
}
