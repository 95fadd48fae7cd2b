/*
 * Supplies the flush interval used when options do not set one.
 */
using System;

namespace TALMEVIO.Logging
{
    public static class BufferedLoggerDefaults
    {
        public static readonly TimeSpan FlushInterval = TimeSpan.FromSeconds(5);
    }
}
