/*
 * Builds System.Text.Json settings for Gateway API calls and uses them to turn objects into JSON
 * and back. GetDefaultOptions sets the naming and null rules, then registers converters for
 * hex-string enums, timespans, other enums, private-data strings and app integrations.
 * SerializeJson and DeserializeJson each build fresh options with no arguments, so their
 * private-data converters always get a null privateDataOptions.
 */
using TALMEVIO.Gateway.API.Models.MFP;
using TALMEVIO.Gateway.API.Models.Privacy;
using TALMEVIO.Gateway.API.Models.Security;
using TALMEVIO.Gateway.API.Serialization;
using TALMEVIO.Http;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace TALMEVIO.Gateway.API.Client.Serialization
{
    /// <summary>
    /// Default Json Serializer for calling TALMEVIO.Gateway.API web services
    /// </summary>
    public class DefaultJsonObjectSerializer : IJsonObjectSerializer
    {
        /// <summary>
        /// Default JSON Serializer options for serializing to/from json for Gateway API Calls
        /// </summary>
        /// <param name="options">JsonSerializerOptions object to modify</param>
        /// <param name="privateDataOptions">PrivateData serializer options to use (Default=null)</param>
        /// <returns>JsonSerializerOptions updated</returns>
        public static JsonSerializerOptions GetDefaultOptions(JsonSerializerOptions? options = null, PrivateDataSerializerOptions? privateDataOptions = null)
        {
            // A caller-supplied instance is changed in place and returned, so its converter list
            // grows with every call.
            if (options == null) {
                options = new JsonSerializerOptions();
            }
            // Null properties are left out of written JSON rather than written as null.
            options.DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull;
            options.PropertyNamingPolicy = JsonNamingPolicy.CamelCase;
            // Property names are written in camelCase, but reading matches a name in any case.
            options.PropertyNameCaseInsensitive = true;

            // These come before the general enum converter because System.Text.Json uses the first
            // registered converter that accepts a type, so these enums are handled as hex strings.
            options.Converters.Add(new EnumHexStringConverter<SecurityGeneralAuthority>());
            options.Converters.Add(new EnumHexStringConverter<SecurityGeneralAuthority2>());
            options.Converters.Add(new EnumHexStringConverter<SecurityAuthorization1>());
            options.Converters.Add(new EnumHexStringConverter<SecurityAuthorization2>());
            options.Converters.Add(new EnumHexStringConverter<SecurityAuthorization3>());
            options.Converters.Add(new EnumHexStringConverter<MfpDeploymentStatusMask>());
            options.Converters.Add(new EnumHexStringConverter<MfpWorkflowMask>());
            options.Converters.Add(new EnumHexStringConverter<PrintServerAuthority>());
            options.Converters.Add(new EnumHexStringConverter<PrinterAuthority>());
            options.Converters.Add(new EnumHexStringConverter<PrivateDataType1>());
            options.Converters.Add(new TimespanJsonConverter());
            // Other enums are written as camelCase names, and the true argument still lets integer
            // values be read.
            options.Converters.Add(new JsonStringEnumConverter(JsonNamingPolicy.CamelCase, true));

            // All seven private-data converters share the same privateDataOptions, which is null
            // unless the caller passes one.
            options.Converters.Add(new PrivateDataStringConverter<UserSubjectIdString>(privateDataOptions));
            options.Converters.Add(new PrivateDataStringConverter<UsernameString>(privateDataOptions));
            options.Converters.Add(new PrivateDataStringConverter<UserDisplayNameString>(privateDataOptions));
            options.Converters.Add(new PrivateDataStringConverter<UserProviderIdString>(privateDataOptions));
            options.Converters.Add(new PrivateDataStringConverter<EmailAddressString>(privateDataOptions));
            options.Converters.Add(new PrivateDataStringConverter<IpAddressString>(privateDataOptions));
            options.Converters.Add(new PrivateDataStringConverter<HostnameString>(privateDataOptions));

            options.Converters.Add(new AppIntegrationUserJsonConverter());
            options.Converters.Add(new AppIntegrationJsonConverter());

            return options;
        }

        /// <inheritdoc />
        public string SerializeJson<TObject>(TObject obj)
        {
            // A new options object is built on every call, so no settings carry over between
            // calls.
            return JsonSerializer.Serialize(obj, GetDefaultOptions());
        }

        /// <inheritdoc />
        public TObject? DeserializeJson<TObject>(string json)
        {
            return JsonSerializer.Deserialize<TObject>(json, GetDefaultOptions());
        }
    }
}
