using Microsoft.Extensions.Logging;
using TALMEVIO.Logging;
using TALMEVIO.Logging.Events;
using TALMEVIO.Logging.Internal;
using TALMEVIO.Logging.Internal.Formatter;
using TALMEVIO.Logging.Internal.Handler;
using TALMEVIO.Logging.Structured;
using Level = TALMEVIO.Logging.Level;

namespace TALMEVIO.Tests;

public class LoggingTests
{
    public sealed class JobDetails
    {
        public string? JobId { get; set; }
    }

    private sealed class TestEvents : EventMessageRegistry
    {
        public TestEvents()
        {
            Received = new EventMessage<string, int>(this, Level.Info, 0x100, "RECEIVED JOB - NAME({0}) PAGES({1})", "A job arrived.", "Job name.", "Page count.");
            Failed = new EventMessage<string>(this, Level.Error, 0x101, "FAILED - {0}", "A job failed.", "Reason.");
            Released = new DetailedEventMessage<string, JobDetails>(this, Level.Warning, 0x102, "RELEASED {0}", "A job was released.", "Printer.");
        }

        public EventMessage<string, int> Received { get; }
        public EventMessage<string> Failed { get; }
        public DetailedEventMessage<string, JobDetails> Released { get; }
    }

    private sealed class CapturingDestination : IBufferedLoggingDestination
    {
        public List<BufferedLogEntry> Entries { get; } = new();
        public Task ProcessLogEntriesAsync(IEnumerable<BufferedLogEntry> logEntries)
        {
            lock (Entries) Entries.AddRange(logEntries);
            return Task.CompletedTask;
        }
        public void Dispose() { }
    }

    [Fact]
    public async Task EventMessagesGoThroughTheBufferedLogger()
    {
        var events = new TestEvents();
        Assert.Same(events.Failed, events.GetEventMessage(0x101));
        Assert.Equal(3, events.GetEventMessages().Count());

        var destination = new CapturingDestination();
        using var provider = new BufferedLoggerProvider(new BufferedLoggerOptions { FlushInterval = TimeSpan.FromMinutes(5) }, new[] { destination });
        var logger = provider.CreateLogger("Jobs");

        logger.LogEvent(events.Received, "report.pdf", 12);
        logger.LogEvent(events.Failed, "paper jam", new InvalidOperationException("boom"));
        logger.LogEvent(events.Released, "P1", new JobDetails { JobId = "42" });
        logger.LogEvent(events.Received.GetFormatted("x", 1), new JobDetails { JobId = "7" });
        // The error entry starts an early flush; a Flush() during it returns that flush, so a second one sends the rest.
        await provider.Flush();
        await provider.Flush();

        Assert.Equal(4, destination.Entries.Count);
        var received = destination.Entries[0];
        Assert.Equal(("RECEIVED JOB - NAME(report.pdf) PAGES(12)", LogLevel.Information, 0x100), (received.Message, received.LogLevel, received.EventId));
        Assert.StartsWith("FAILED - paper jam" + Environment.NewLine + "System.InvalidOperationException: boom", destination.Entries[1].Message);
        Assert.Equal(LogLevel.Error, destination.Entries[1].LogLevel);
        Assert.True(destination.Entries[2].TryGetDetails<JobDetails>(out var details));
        Assert.Equal("42", details!.JobId);
        Assert.True(destination.Entries[3].TryGetDetails<JobDetails>(out details));
        Assert.Equal(("7", "RECEIVED JOB - NAME(x) PAGES(1)"), (details!.JobId, destination.Entries[3].Message));
        Assert.False(destination.Entries[0].TryGetDetails<JobDetails>(out _));
    }

    private sealed class SlowDestination : IBufferedLoggingDestination
    {
        public List<BufferedLogEntry> Entries { get; } = new();
        public async Task ProcessLogEntriesAsync(IEnumerable<BufferedLogEntry> logEntries)
        {
            await Task.Delay(200);
            lock (Entries) Entries.AddRange(logEntries);
        }
        public void Dispose() { }
    }

    [Fact]
    public void DisposeWaitsUntilQueuedEntriesAreWritten()
    {
        var destination = new SlowDestination();
        var provider = new BufferedLoggerProvider(new BufferedLoggerOptions { FlushInterval = TimeSpan.FromMinutes(5) }, new[] { destination });
        provider.CreateLogger("Jobs").LogInformation("queued before shutdown");

        provider.Dispose();

        Assert.Single(destination.Entries);
    }

    [Fact]
    public void EventMessageDefinitionsAreChecked()
    {
        var registry = new EventMessageRegistry();
        new EventMessage(registry, Level.Info, 1, "ONE", "One.");
        // duplicate id, a placeholder beyond the arguments, and a broken template
        Assert.Throws<ArgumentException>(() => new EventMessage(registry, Level.Info, 1, "AGAIN", "Again."));
        Assert.Throws<ArgumentException>(() => new EventMessage<string>(registry, Level.Info, 2, "BAD {1}", "Bad.", "Arg."));
        Assert.Throws<ArgumentException>(() => new EventMessage<string>(registry, Level.Info, 3, "BAD {0", "Bad.", "Arg."));
        Assert.Single(registry.GetEventMessages());
        Assert.Null(registry.GetEventMessage(2));
    }

    private sealed class ListHandler : IHandler
    {
        public List<string> Lines { get; } = new();
        public string Name { get; set; } = "list";
        public Level MinLogLevel { get; set; } = Level.TRACE;
        public IFormatter Formatter { get; set; } = new MessageOnlyFormatter();
        public bool IsLogLevelEnabled(Level level_) => level_ >= MinLogLevel;
        public void Log(LogRecord record_) => Lines.Add($"{Formatter.Format(record_)}|{record_.EventId}");
        public void Startup() { }
        public void Shutdown() { }
    }

    [Fact]
    public void LevelShortcutsAndEventsOnTheInternalLogger()
    {
        var events = new TestEvents();
        var factory = new InternalLoggerFactory();
        var handler = new ListHandler();
        factory.AddHandler(handler);
        factory.GetGlobalLogger().MinLevel = Level.Info;
        var logger = factory.GetLogger("Jobs.Queue");

        var calls = 0;
        logger.Debug(() => { calls++; return "hidden"; });
        logger.Info(() => { calls++; return "shown"; });
        logger.Warn((object)null!);
        logger.LogEvent(events.Received, "a.txt", 3);
        logger.LogEvent(events.Failed, "offline", exception: new Exception("x"));

        Assert.Equal(1, calls);
        Assert.False(logger.IsDebugEnabled());
        Assert.True(logger.IsErrorEnabled());
        Assert.Equal(new[] { "shown|-1", "(null)|-1", "RECEIVED JOB - NAME(a.txt) PAGES(3)|256", "FAILED - offline|257" }, handler.Lines);
    }

    private sealed class ScopeLogger : Microsoft.Extensions.Logging.ILogger
    {
        public List<object> Scopes { get; } = new();
        public List<(string Message, string Scopes)> Entries { get; } = new();
        public IDisposable BeginScope<TState>(TState state) where TState : notnull
        {
            Scopes.Add(state);
            return new Pop(Scopes);
        }
        public bool IsEnabled(LogLevel logLevel) => logLevel >= LogLevel.Debug;
        public void Log<TState>(LogLevel logLevel, EventId eventId, TState state, Exception? exception, Func<TState, Exception?, string> formatter)
            => Entries.Add((formatter(state, exception), string.Join(";", Scopes)));
        private sealed class Pop(List<object> scopes) : IDisposable
        {
            public void Dispose() => scopes.RemoveAt(scopes.Count - 1);
        }
    }

    [Fact]
    public void StructuredLogBuilderLogsInsideAPropertyScope()
    {
        var inner = new ScopeLogger();
        inner.WithProperty("jobId", 42).WithProperty("printer", "P1").WithProperty("jobId", 43).LogInformation("Job {State}", "done");
        inner.WithProperty("hidden", true).LogTrace("not written");
        using (inner.WithProperty("session", 7).BeginScope())
        {
            inner.LogWarning("inside");
        }

        Assert.Equal(new[] { ("Job done", "jobId=43, printer=P1"), ("inside", "session=7") }, inner.Entries);
        Assert.Empty(inner.Scopes);
    }
}
