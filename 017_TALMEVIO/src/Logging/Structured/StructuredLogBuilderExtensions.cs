using MsLogger = Microsoft.Extensions.Logging.ILogger;

namespace TALMEVIO.Logging.Structured
{
    public static class StructuredLogBuilderExtensions
    {
        /// <summary>
        /// Starts a <see cref="StructuredLogBuilder"/> over the logger with one property; chain
        /// further WithProperty calls, then log or BeginScope().
        /// </summary>
        public static StructuredLogBuilder WithProperty(this MsLogger logger, string name, object? value)
        {
            return new StructuredLogBuilder(logger).WithProperty(name, value);
        }
    }
}
