/*
 * Destination that handles a batch of buffered log entries asynchronously and can be disposed.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TALMEVIO.Logging;


public interface IBufferedLoggingDestination : IDisposable
{
	Task ProcessLogEntriesAsync(IEnumerable<BufferedLogEntry> logEntries);
}
