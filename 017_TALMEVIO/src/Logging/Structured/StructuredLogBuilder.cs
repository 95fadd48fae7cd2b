using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Extensions.Logging;
using MsLogger = Microsoft.Extensions.Logging.ILogger;

namespace TALMEVIO.Logging.Structured
{
    /// <summary>
    /// Wraps a Microsoft.Extensions.Logging logger and collects named properties. Every entry
    /// written through the builder is logged inside a scope holding those properties, so providers
    /// that record scopes store them with the entry. <see cref="BeginScope()"/> opens the same
    /// scope for everything logged until it is disposed.
    /// </summary>
    public class StructuredLogBuilder : MsLogger
    {
        private readonly MsLogger _logger;
        /// <summary>
        /// Setting a name again replaces its value.
        /// </summary>
        private readonly Dictionary<string, object?> _properties = new Dictionary<string, object?>();

        public StructuredLogBuilder(MsLogger logger)
        {
            _logger = logger ?? throw new ArgumentNullException(nameof(logger));
        }

        public StructuredLogBuilder WithProperty(string name, object? value)
        {
            ArgumentNullException.ThrowIfNull(name);
            _properties[name] = value;
            return this;
        }

        /// <summary>
        /// Opens a scope on the wrapped logger holding the properties set so far.
        /// </summary>
        public IDisposable BeginScope()
        {
            return _logger.BeginScope(new PropertyScope(_properties)) ?? NullScope.Instance;
        }

        public IDisposable? BeginScope<TState>(TState state) where TState : notnull
        {
            return _logger.BeginScope(state);
        }

        public bool IsEnabled(LogLevel logLevel)
        {
            return _logger.IsEnabled(logLevel);
        }

        public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception? exception, Func<TState, Exception?, string> formatter)
        {
            if (!_logger.IsEnabled(logLevel))
            {
                return;
            }

            using (BeginScope())
            {
                _logger.Log(logLevel, eventId, state, exception, formatter);
            }
        }

        /// <summary>
        /// A copy of the properties, readable as key/value pairs by providers, and as
        /// "name=value, ..." text by those that print scopes.
        /// </summary>
        private sealed class PropertyScope : IReadOnlyList<KeyValuePair<string, object?>>
        {
            private readonly List<KeyValuePair<string, object?>> _values;

            public PropertyScope(IEnumerable<KeyValuePair<string, object?>> values)
            {
                _values = values.ToList();
            }

            public KeyValuePair<string, object?> this[int index] => _values[index];

            public int Count => _values.Count;

            public IEnumerator<KeyValuePair<string, object?>> GetEnumerator() => _values.GetEnumerator();

            IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

            public override string ToString() => string.Join(", ", _values.Select(p => $"{p.Key}={p.Value}"));
        }

        private sealed class NullScope : IDisposable
        {
            public static readonly NullScope Instance = new NullScope();

            public void Dispose()
            {
            }
        }
    }
}
