/*
 * Maps nullable enum values to JSON strings by member name. The constructor builds two tables
 * once: a case-insensitive name-to-value table for reading and a name-to-output-name table for
 * writing. If the supplied options hold a converter for T, reading is handed to that converter
 * instead.
 */
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace TALMEVIO.Gateway.API.Serialization
{
    /// <summary>
    /// Converts nullable enum values to and from their string names.
    /// </summary>
    /// <typeparam name="T">Nullable enum type to convert.</typeparam>
    public class StringNullableEnumConverter<T> : JsonConverter<T>
    {
        private readonly JsonConverter<T> _converter;
        private readonly Type _underlyingType;
        private readonly JsonNamingPolicy _namingPolicy;
        /// <summary>
        /// Keyed by member name ignoring case, so "Monday" and "monday" find the same member.
        /// </summary>
        private readonly Dictionary<string, T> _readCache = new(StringComparer.OrdinalIgnoreCase);
        /// <summary>
        /// Maps each member name to its naming-policy form; with the camel-case default, "FooBar"
        /// is written as "fooBar".
        /// </summary>
        private readonly Dictionary<string, string> _writeCache = new();

        /// <summary>
        /// Constructor
        /// </summary>
        public StringNullableEnumConverter() : this(null)
        { }

        /// <summary>
        /// Constructor that uses the converter and naming policy of the specified options.
        /// </summary>
        /// <param name="options">Serializer options, may be null.</param>
        /// <exception cref="JsonException">Thrown when the type is not a nullable enum.</exception>
        public StringNullableEnumConverter(JsonSerializerOptions options)
        {
            if (options != null)
            {
                _converter = (JsonConverter<T>)options.GetConverter(typeof(T));
                _namingPolicy = options.PropertyNamingPolicy;
            }

            // Throws unless T is Nullable<>, so a plain enum type is refused.
            _underlyingType = Nullable.GetUnderlyingType(typeof(T));
            if (_underlyingType == null)
                throw new JsonException("StringNullableEnumConverter requires a Nullable type");

            // Camel case is used when no options were given or they set no property naming policy.
            if (_namingPolicy == null)
                _namingPolicy = JsonNamingPolicy.CamelCase;

            var values = Enum.GetValues(_underlyingType);
            var names = Enum.GetNames(_underlyingType);
            if (values.Length != names.Length)
                throw new JsonException("StringNullableEnumConverter requires a valid enum");

            for (var i = 0; i < values.Length; i++)
            {
                _readCache[names[i]] = (T)values.GetValue(i);
                _writeCache[names[i]] = _namingPolicy.ConvertName(names[i]);
            }
        }

        /// <inheritdoc/>
        public override bool CanConvert(Type typeToConvert)
        {
            return typeof(T).IsAssignableFrom(typeToConvert);
        }

        /// <inheritdoc/>
        public override T Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            // When the options supplied a converter, reading goes wholly to it with the underlying
            // enum type, and the tables serve only writing.
            if (_converter != null)
                return _converter.Read(ref reader, _underlyingType, options);

            var text = reader.GetString();
            // A null or empty string reads as default(T), which is null for a nullable enum.
            if (string.IsNullOrEmpty(text))
                return default;

            if (_readCache.TryGetValue(text, out T value))
                return value;

            throw new JsonException($"Unable to convert \"{text}\" to Enum \"{_underlyingType}\".");
        }

        /// <inheritdoc/>
        public override void Write(Utf8JsonWriter writer, T value, JsonSerializerOptions options)
        {
            var text = value?.ToString();
            // Text not in the table, such as a numeric string for an undefined value or a combined
            // flags name, is written unchanged.
            writer.WriteStringValue(_writeCache.TryGetValue(text ?? string.Empty, out string name) ? name : text);
        }
    }
}
