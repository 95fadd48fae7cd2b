/*
 * Formats each Serilog event as coloured console text through System.Console. It writes a
 * "[HH:mm:ss LVL] message" header, then one indented line per property whose name is not in the
 * ignore set, coloured by the scalar's runtime type, and finally the exception if there is one. A
 * per-instance lock keeps the colour switches and writes of one event together.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Serilog.Events;
using Serilog.Formatting;

namespace TALMEVIO.Extensions.Serilog;

public class PropertyConsoleFormatter : ITextFormatter
{
    /// <summary>
    /// Names are matched exactly and case-sensitively, because the set uses the default string
    /// comparer.
    /// </summary>
    public static readonly IReadOnlyCollection<string> DefaultPropertiesToIgnore =
        new HashSet<string>
        {
            "@t", "@m", "@i", "SourceContext", "ProcessId", "Application",
            "TransportConnectionId", "RequestId", "RequestPath", "SpanId", "TraceId", "ParentId", "ConnectionId"
        };

    private readonly object _lock = new();
    private readonly HashSet<string> _propertiesToIgnore;

    public PropertyConsoleFormatter()
        : this(DefaultPropertiesToIgnore)
    {
    }

    public PropertyConsoleFormatter(IEnumerable<string> propertiesToIgnore)
    {
        // The names are copied into a new set, so later changes to the caller's collection have no
        // effect and duplicates collapse. A null argument makes the HashSet constructor throw.
        _propertiesToIgnore = new HashSet<string>(propertiesToIgnore);
    }

    public void Format(LogEvent logEvent, TextWriter output)
    {
        // Console colour is shared global state. The lock stops concurrent Format calls on this
        // instance from mixing colours or lines, but separate formatter instances do not share it.
        lock (_lock)
        {
            var timestamp = logEvent.Timestamp.ToString("HH:mm:ss", CultureInfo.InvariantCulture);

            // Any level outside the six known ones is shown as "UNK" and coloured gray.
            var level =
                logEvent.Level switch
                {
                    LogEventLevel.Verbose => "VRB",
                    LogEventLevel.Debug => "DBG",
                    LogEventLevel.Information => "INF",
                    LogEventLevel.Warning => "WRN",
                    LogEventLevel.Error => "ERR",
                    LogEventLevel.Fatal => "FTL",
                    _ => "UNK"
                };

            var levelColor = logEvent.Level switch
            {
                LogEventLevel.Verbose => ConsoleColor.DarkGray,
                LogEventLevel.Debug => ConsoleColor.Gray,
                LogEventLevel.Information => ConsoleColor.White,
                LogEventLevel.Warning => ConsoleColor.Yellow,
                LogEventLevel.Error => ConsoleColor.Red,
                LogEventLevel.Fatal => ConsoleColor.DarkRed,
                _ => ConsoleColor.Gray
            };

            Console.ForegroundColor = ConsoleColor.Gray;
            Console.Write("[" + timestamp + " ");
            Console.ForegroundColor = levelColor;
            Console.Write(level);
            Console.ForegroundColor = ConsoleColor.Gray;
            Console.Write("] ");
            // The colour is reset before the message, so the message text prints in the console's
            // default colour.
            Console.ResetColor();

            using (var messageWriter = new StringWriter())
            {
                // The template's placeholders are filled from the event properties with invariant
                // culture. For example, "User {Id}" with Id=5 renders as "User 5".
                logEvent.RenderMessage(messageWriter, CultureInfo.InvariantCulture);
                Console.WriteLine(messageWriter.ToString());
            }
            
            // Properties left after filtering are printed even when the message template already
            // used them.
            foreach (var (name, value) in logEvent.Properties.Keys.Where(k => !_propertiesToIgnore.Contains(k))
                         .ToDictionary(k => k, k => logEvent.Properties[k]))
            {
                Console.ForegroundColor = ConsoleColor.White;
                Console.Write("   " + name + ": ");

                // A missing value and a scalar wrapping null both print as "<null>" in dark red.
                if (value is null or ScalarValue { Value: null })
                {
                    Console.ForegroundColor = ConsoleColor.DarkRed;
                    Console.WriteLine("<null>");
                    continue;
                }

                if (value is ScalarValue scalarValue)
                {
                    // Only the listed exact types get colours. For example, long and decimal fall
                    // through to gray.
                    var color = scalarValue.Value switch
                    {
                        string => ConsoleColor.Cyan,
                        int => ConsoleColor.Magenta,
                        double => ConsoleColor.Red,
                        float => ConsoleColor.Red,
                        DateTime => ConsoleColor.Yellow,
                        DateTimeOffset => ConsoleColor.Yellow,
                        bool => ConsoleColor.Green,
                        _ => ConsoleColor.Gray
                    };
                    Console.ForegroundColor = color;
                    // Unlike the message, this ToString uses the current culture, so doubles and
                    // dates may format differently from the header line.
                    Console.WriteLine(scalarValue.Value.ToString());
                    continue;
                }

                Console.ForegroundColor = ConsoleColor.Gray;
                // Structure, sequence and dictionary values print through their own ToString
                // rendering.
                Console.WriteLine(value.ToString());
            }

            if (logEvent.Exception != null)
            {
                Console.ForegroundColor = ConsoleColor.Red;
                Console.Write("   Exception: ");
                Console.ForegroundColor = ConsoleColor.Gray;
                // Exception.ToString includes the type, the message, the stack trace and any inner
                // exceptions.
                Console.WriteLine(logEvent.Exception.ToString());
            }
            // The final reset keeps the next console write from inheriting the last property's
            // colour.
            Console.ResetColor();
        }
    }
}
