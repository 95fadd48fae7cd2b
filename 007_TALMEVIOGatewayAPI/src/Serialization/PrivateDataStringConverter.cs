using System;
using System.Text.Json;
using System.Text.Json.Serialization;
using TALMEVIO.Gateway.API.Models.Privacy;

namespace TALMEVIO.Gateway.API.Serialization
{
    /// <summary>
    /// Converts private data strings to and from plain JSON strings. On writing, values of private
    /// data types the options do not allow are redacted; without options every type is allowed.
    /// </summary>
    /// <typeparam name="T">Private data string type to convert.</typeparam>
    public class PrivateDataStringConverter<T> : JsonConverter<T> where T : PrivateDataString, new()
    {
        private readonly PrivateDataSerializerOptions _options;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="options">Private data serializer options, may be null.</param>
        public PrivateDataStringConverter(PrivateDataSerializerOptions options)
        {
            _options = options;
        }

        /// <inheritdoc/>
        public override T Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            var value = new T();
            value.Set(reader.GetString());
            return value;
        }

        /// <inheritdoc/>
        public override void Write(Utf8JsonWriter writer, T value, JsonSerializerOptions options)
        {
            var allowed = _options?.DataAllowed ?? new PrivacyFlags(PrivateDataType1.All);
            var text = value.Get(allowed, _options?.Redactor);
            if (text == null)
                writer.WriteNullValue();
            else
                writer.WriteStringValue(text);
        }
    }
}
