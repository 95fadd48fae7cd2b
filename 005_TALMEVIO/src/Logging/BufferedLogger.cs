/*
 * Turns each logging call into a buffered entry and hands it to the shared provider, which decides
 * when it is written.
 */
using Microsoft.Extensions.Logging;
using System;

namespace TALMEVIO.Logging
{
	public class BufferedLogger : Microsoft.Extensions.Logging.ILogger
    {
        private readonly string _categoryName;
		private readonly BufferedLoggerProvider _provider;

        public BufferedLogger(BufferedLoggerProvider provider, string categoryName)
        {
            _categoryName = categoryName;
			_provider = provider;
        }

        /// <summary>
        /// Reports every level as enabled, so this logger drops nothing itself.
        /// </summary>
        public bool IsEnabled(LogLevel logLevel)
        {
            return true;
        }

        public IDisposable BeginScope<TState>(TState state)
        {
            return null;
        }

        /// <summary>
        /// Formats the message at call time and reads UseUTC on every call, so a reloaded option
        /// applies to the next entry.
        /// </summary>
        public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception exception, Func<TState, Exception, string> formatter)
        {
			_provider.AddEntry(new BufferedLogEntry<TState>()
			{
				Category = _categoryName,
				CreatedTime = _provider.Options.UseUTC ? DateTimeOffset.UtcNow : DateTimeOffset.Now,
				EventId = eventId.Id,
				LogLevel = logLevel,
				Message = formatter(state, exception),
				State = state,
				Exception = exception
			});
        }
    }
}
