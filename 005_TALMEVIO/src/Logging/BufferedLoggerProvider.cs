/*
 * Collects entries from all of its loggers in a thread-safe queue, and a background loop writes
 * them in batches to each destination. The loop wakes when the flush interval passes or when an
 * entry at Error level or above arrives, then starts a flush if anything is queued. Only one flush
 * task runs at a time. Dispose stops the loop and drains what remains.
 */
using TALMEVIO.Extensions;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace TALMEVIO.Logging
{
    [ProviderAlias("Buffered")]
    public class BufferedLoggerProvider : ILoggerProvider
    {
        private readonly Queue<IBufferedLoggingDestination> _destinations;
        /// <summary>
        /// Filled from any logging thread through AddEntry and drained only inside a flush task.
        /// </summary>
        private readonly ConcurrentQueue<BufferedLogEntry> _entries = new ConcurrentQueue<BufferedLogEntry>();

        private readonly object _flushTaskLock = new object();

        private readonly CancellationTokenSource _stopProcessing = new CancellationTokenSource();
        /// <summary>
        /// AddEntry sets this to cut the loop's wait short for urgent entries.
        /// </summary>
        private readonly ManualResetEvent _timeoutManualResetEvent  = new ManualResetEvent(false);
        private readonly IDisposable _optionsReloadToken;

        /// <summary>
        /// Holds the current or last flush, guarded by _flushTaskLock so that callers arriving at
        /// the same time share one run.
        /// </summary>
        private Task _flushTask;

        private bool _disposed;

		public BufferedLoggerProvider(IOptionsMonitor<BufferedLoggerOptions> options, IEnumerable<IBufferedLoggingDestination> destinations)
        {
            Options = options.CurrentValue;
			_destinations = new Queue<IBufferedLoggingDestination>(destinations);
			// Keeps the change subscription so Dispose can end it; the loop reads Options on each
			// wait, so a changed interval applies from the next cycle.
			_optionsReloadToken = options.OnChange(ReloadLoggerOptions);
            Task.Run(() => { LogProcessingLoop(); });
        }

		public BufferedLoggerProvider(BufferedLoggerOptions options, IEnumerable<IBufferedLoggingDestination> destinations)
		{
			Options = options;
			_destinations = new Queue<IBufferedLoggingDestination>(destinations);
			Task.Run(() => { LogProcessingLoop(); });
		}

		public BufferedLoggerOptions Options { get; private set; }

        public Microsoft.Extensions.Logging.ILogger CreateLogger(string categoryName)
        {
            return new BufferedLogger(this, categoryName);
		}

		public void Dispose()
		{
			if(!_disposed)
			{
				_optionsReloadToken?.Dispose();
				_stopProcessing.Cancel();
				// A flush already in progress is returned as it is and may have drained the queue
				// before later entries arrived, so a second flush picks those up.
				Flush().Wait();
				Flush().Wait();
				_disposed = true;
			}
		}

		private void ReloadLoggerOptions(BufferedLoggerOptions options)
        {
            Options = options;
        }

        internal void AddEntry(BufferedLogEntry entry)
        {
			_entries.Enqueue(entry);
            if(entry.LogLevel >= LogLevel.Error)
            {
                _timeoutManualResetEvent.Set();
            }
        }

        public Task Flush()
        {
            lock (_flushTaskLock)
            {
                if (_flushTask == null || _flushTask.IsCompleted)
                {
                    _flushTask = Task.Run(async () =>
                    {
                        var queue = new Queue<BufferedLogEntry>();
                        // Drains into a local batch, so entries logged while writing is under way
                        // wait for the next flush.
                        while (_entries.TryDequeue(out var entry))
                        {
                            queue.Enqueue(entry);
                        }
                        if (queue.Count > 0)
                        {
                            // Every destination receives the same queue object, in construction
                            // order; a destination that throws is reported on the error stream and
                            // the rest still run.
                            foreach (var destination in _destinations)
                            {
                                try
                                {
                                    await destination.ProcessLogEntriesAsync(queue);
                                }
                                catch (Exception exc)
                                {
                                    Console.Error.WriteLineAsync(exc.ToString());
                                }
                            }
                        }
                    });
                }
            }
            return _flushTask;
        }

        private void LogProcessingLoop()
        {
            var token = _stopProcessing.Token;
            try
            {
                Console.WriteLine("Starting buffered logging processing loop");

                while (true)
                {
                    // Returns on the wake signal or the timeout, or throws when the token is
                    // cancelled.
                    Task.WaitAny(new[] { _timeoutManualResetEvent.ToWaitTask(Options.FlushInterval) }, token);
					token.ThrowIfCancellationRequested();
					// Resetting after waking makes the next wait block again until a new urgent
					// entry arrives or the timeout passes.
					_timeoutManualResetEvent.Reset();

					if (_entries.IsEmpty == false)
					{
						token.ThrowIfCancellationRequested();
						try
						{
							// The flush is not awaited, so the loop goes back to waiting while the
							// destinations write.
							Flush();
						}
						catch (Exception exc)
						{
							throw new InvalidOperationException("Failed to flush the buffered log queue: " + exc.Message, exc);
						}
					}
				}
            }
            catch (OperationCanceledException)
            {
                Console.WriteLine("Buffered logging processing loop stopped.");
            }
            catch (Exception exc)
            {
                throw new InvalidOperationException("Buffered logger processing loop stopped unexpectedly: " + exc.Message, exc);
            }
        }
    }
}
