/*
 * Reads and writes TimeSpan as JSON strings in TimeSpan's own text form, so "01:30:00" reads back
 * as 90 minutes.
 */
using System;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace TALMEVIO.Gateway.API.Serialization
{
    /// <summary>
    /// Converts <see cref="TimeSpan"/> values to and from strings.
    /// </summary>
    public class TimespanJsonConverter : JsonConverter<TimeSpan>
    {
        /// <inheritdoc/>
        public override TimeSpan Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            // A null or unparsable string yields TimeSpan.Zero instead of a JSON error.
            if (!TimeSpan.TryParse(reader.GetString(), out TimeSpan value))
                return TimeSpan.Zero;

            return value;
        }

        /// <inheritdoc/>
        public override void Write(Utf8JsonWriter writer, TimeSpan value, JsonSerializerOptions options)
        {
            writer.WriteStringValue(value.ToString());
        }
    }
}
