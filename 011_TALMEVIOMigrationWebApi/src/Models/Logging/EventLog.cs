/*
 * Stored log entry with an event id, level, category and message, plus request context: client
 * address, trace identifier, path and identity.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace TALMEVIO.Migration.WebApi.Models.Logging;

public class EventLog
{
    [Key]
    public long Id { get; set; }

    public int EventId { get; set; }

    /// <summary>
    /// Serialized to JSON as the level's name, not its number.
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public LogLevel LogLevel { get; set; }

    /// <summary>
    /// StringLength limits Category and Message to 4000 characters each.
    /// </summary>
    [StringLength(4000)]
    public string Category { get; set; }

    [StringLength(4000)]
    public string Message { get; set; }

    public bool MessageTruncated { get; set; }

    public DateTimeOffset CreatedTime { get; set; }

    public string IPAddress { get; set; }

    public string TraceIdentifier { get; set; }

    public string Path { get; set; }

    public string Identity { get; set; }
}
