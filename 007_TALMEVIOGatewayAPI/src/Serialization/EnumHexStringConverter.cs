using System;
using System.Globalization;
using System.Runtime.CompilerServices;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace TALMEVIO.Gateway.API.Serialization
{
    /// <summary>
    /// Converts flag enum values to and from hexadecimal strings, one digit pair per byte of the
    /// underlying type, so a uint enum value 0x1F is written as "0000001f".
    /// </summary>
    /// <typeparam name="T">Enum type to convert.</typeparam>
    public class EnumHexStringConverter<T> : JsonConverter<T> where T : struct, Enum
    {
        private static readonly string Format = "x" + (Unsafe.SizeOf<T>() * 2);

        /// <inheritdoc/>
        public override T Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            // Plain numbers are accepted as well as hex strings.
            if (reader.TokenType == JsonTokenType.Number)
                return (T)Enum.ToObject(typeof(T), reader.GetUInt64());

            var text = reader.GetString();
            if (string.IsNullOrEmpty(text))
                return default;

            // A "0x" prefix is allowed.
            if (text.StartsWith("0x", StringComparison.OrdinalIgnoreCase))
                text = text.Substring(2);

            if (!ulong.TryParse(text, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out var value))
                throw new JsonException($"Unable to convert \"{text}\" to Enum \"{typeof(T)}\".");

            return (T)Enum.ToObject(typeof(T), value);
        }

        /// <inheritdoc/>
        public override void Write(Utf8JsonWriter writer, T value, JsonSerializerOptions options)
        {
            writer.WriteStringValue(Convert.ToUInt64(value, CultureInfo.InvariantCulture).ToString(Format, CultureInfo.InvariantCulture));
        }
    }
}
