/*
 * Holds the settings the provider reads: the flush interval and whether timestamps use UTC.
 */
using System;

namespace TALMEVIO.Logging
{
    public class BufferedLoggerOptions
    {
        public TimeSpan FlushInterval { get; set; } = BufferedLoggerDefaults.FlushInterval;
        public bool UseUTC { get; set; }
    }
}
