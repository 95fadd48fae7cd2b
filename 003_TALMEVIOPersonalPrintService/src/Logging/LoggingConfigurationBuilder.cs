using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Runtime.Versioning;
using Microsoft.Extensions.Configuration;
using Serilog;
using Serilog.Core;
using Serilog.Events;
using TALMEVIO.Extensions.Serilog;
using TALMEVIO.PersonalPrint.Service.Configuration;
using TALMEVIO.PersonalPrint.Service.IO;

namespace TALMEVIO.PersonalPrint.Service.Logging;

/// <summary>
/// Sets Serilog's static logger from a logging section (see <see cref="ServiceLoggingConfiguration"/>):
/// its level and overrides, the console and a rolling log file. <typeparamref name="TStartup"/>
/// names what is logging (system service, user service or command) and so the default file.
/// </summary>
public class LoggingConfigurationBuilder<TStartup>
{
    private const string FileOutputTemplate =
        "{Timestamp:yyyy-MM-dd HH:mm:ss.fff zzz} [{Level:u3}] {SourceContext}: {Message:lj} {Properties:j}{NewLine}{Exception}";

    private readonly IConfigurationSection _section;
    private readonly string? _windowsEventLogSource;

    public LoggingConfigurationBuilder(IConfigurationSection section, string? windowsEventLogSource)
    {
        _section = section ?? throw new ArgumentNullException(nameof(section));
        _windowsEventLogSource = windowsEventLogSource;
    }

    /// <summary>
    /// Logging of a service: console (journal under systemd), the log file and, on Windows with an
    /// event log source, warnings and errors to the Windows event log.
    /// </summary>
    public void ConfigureLogging()
    {
        var config = ReadConfiguration();

        var loggerConfiguration = CreateLoggerConfiguration(config)
            .WriteTo.Console(outputTemplate: "[{Timestamp:HH:mm:ss} {Level:u3}] {SourceContext}: {Message:lj}{NewLine}{Exception}");

        if (!string.IsNullOrWhiteSpace(_windowsEventLogSource) && RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
        {
            loggerConfiguration.WriteTo.Sink(new WindowsEventLogSink(_windowsEventLogSource), LogEventLevel.Warning);
        }

        Log.Logger = loggerConfiguration.CreateLogger();
    }

    /// <summary>
    /// Logging of a command: the messages on the console for the person running it, everything
    /// also in the command log file.
    /// </summary>
    public void ConfigureCommandLogging()
    {
        var config = ReadConfiguration();

        Log.Logger = CreateLoggerConfiguration(config)
            .WriteTo.Console(new PropertyConsoleFormatter())
            .CreateLogger();
    }

    private ServiceLoggingConfiguration ReadConfiguration()
    {
        var config = _section.Get<ServiceLoggingConfiguration>() ?? new ServiceLoggingConfiguration();
        if (string.IsNullOrWhiteSpace(config.FilePath))
        {
            config.FilePath = GetDefaultFilePath();
        }

        return config;
    }

    private static LoggerConfiguration CreateLoggerConfiguration(ServiceLoggingConfiguration config)
    {
        var loggerConfiguration = new LoggerConfiguration()
            .MinimumLevel.Is(config.Level)
            .Enrich.FromLogContext();

        foreach (var (context, level) in config.Overrides)
        {
            loggerConfiguration.MinimumLevel.Override(context, level);
        }

        // The file sink creates the log directory; "shared" lets a service and its commands, or two
        // processes of one user, write to the same file.
        return loggerConfiguration.WriteTo.File(
            config.FilePath!,
            outputTemplate: FileOutputTemplate,
            rollingInterval: config.RollingInterval,
            retainedFileCountLimit: config.RetentionCount > 0 ? config.RetentionCount : null,
            shared: true);
    }

    /// <summary>
    /// Used when the section names no file: the system service and elevated commands log to the
    /// system log directory, the user service and the commands of a user to the user's.
    /// </summary>
    private string GetDefaultFilePath()
    {
        var isSystemSection = _section.Path.StartsWith(nameof(ServiceLevel.System), StringComparison.OrdinalIgnoreCase);
        var isCommand = typeof(TStartup) == typeof(LocalCommandLineContext);

        var directory = isSystemSection ? PathHelper.GetDefaultSystemLogFilesPath() : PathHelper.GetDefaultUserLogFilesDirPath();
        var fileName = (isSystemSection, isCommand) switch
        {
            (true, true) => Defaults.SystemCommandLogFileName,
            (true, false) => Defaults.SystemServiceLogFileName,
            (false, true) => Defaults.UserCommandLogFileName,
            (false, false) => Defaults.UserServiceLogFileName
        };

        return Path.Join(directory, fileName);
    }

    /// <summary>
    /// Writes log events to the Windows application event log under the given source.
    /// </summary>
    [SupportedOSPlatform("windows")]
    private sealed class WindowsEventLogSink : ILogEventSink
    {
        private const int MaxMessageLength = 31839;
        private readonly string _source;

        public WindowsEventLogSink(string source)
        {
            _source = source;
        }

        public void Emit(LogEvent logEvent)
        {
            var type = logEvent.Level switch
            {
                LogEventLevel.Error or LogEventLevel.Fatal => EventLogEntryType.Error,
                LogEventLevel.Warning => EventLogEntryType.Warning,
                _ => EventLogEntryType.Information
            };

            var message = logEvent.RenderMessage();
            if (logEvent.Exception != null)
            {
                message += Environment.NewLine + logEvent.Exception;
            }

            if (message.Length > MaxMessageLength)
            {
                message = message[..MaxMessageLength];
            }

            try
            {
                // Writing under a source that is not yet registered registers it, which needs
                // administrative rights (the system service has them).
                EventLog.WriteEntry(_source, message, type);
            }
            catch (Exception)
            {
                // The event log is an extra destination; the file and console still get the event.
            }
        }
    }
}
