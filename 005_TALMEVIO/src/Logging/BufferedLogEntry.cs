/*
 * Holds one captured log call: the base type carries the fields every entry shares, and the
 * generic subclass also keeps the original state object.
 */
using Microsoft.Extensions.Logging;
using System;

namespace TALMEVIO.Logging
{
	public abstract class BufferedLogEntry
	{
		public int EventId { get; set; }
		public LogLevel LogLevel { get; set; }
		public string Category { get; set; }
		public string Message { get ; set;}
		public DateTimeOffset CreatedTime { get ; set;}
		public Exception Exception { get ; set;}
	}

	public class BufferedLogEntry<TState> : BufferedLogEntry
	{
		public TState State { get; set; }
	}
}
