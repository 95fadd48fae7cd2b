using Serilog;
using Serilog.Core;
using Serilog.Events;
using TALMEVIO.Extensions.Serilog;

namespace TALMEVIO.Extensions.Serilog.Tests;

public class LoggerExtensionsTests
{
    private sealed class ListSink : ILogEventSink
    {
        public List<LogEvent> Events { get; } = new();
        public void Emit(LogEvent logEvent) => Events.Add(logEvent);
    }

    [Theory]
    [InlineData(LogEventLevel.Debug, true)]
    [InlineData(LogEventLevel.Information, false)]
    public void ForContextIfDebug_AddsPropertyOnlyAtDebug(LogEventLevel minimum, bool expected)
    {
        var sink = new ListSink();
        var logger = new LoggerConfiguration().MinimumLevel.Is(minimum).WriteTo.Sink(sink).CreateLogger();

        logger.ForContextIfDebug("JobId", 42).Warning("printed");

        Assert.Equal(expected, sink.Events.Single().Properties.ContainsKey("JobId"));
    }

    [Fact]
    public void PropertyConsoleFormatter_WritesGivenPropertiesButNotIgnoredOnes()
    {
        var sink = new ListSink();
        new LoggerConfiguration().WriteTo.Sink(sink).CreateLogger()
            .ForContext("Printer", "Floor2").ForContext("SourceContext", "X").Information("Job {Id} sent", 7);
        var output = new StringWriter();
        var original = Console.Out;
        Console.SetOut(output);
        try
        {
            new PropertyConsoleFormatter().Format(sink.Events.Single(), TextWriter.Null);
        }
        finally
        {
            Console.SetOut(original);
        }

        var text = output.ToString();
        Assert.Contains("INF] Job 7 sent", text);
        Assert.Contains("   Printer: Floor2", text);
        Assert.Contains("   Id: 7", text);
        Assert.DoesNotContain("SourceContext", text);
    }
}
