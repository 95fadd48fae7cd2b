/*
 * Defines the settings model that the config page binds to, with JSON converters for time spans
 * and a row type for log-level overrides. ConfigModel extends GeneralServiceConfig and nests one
 * object per settings area, such as user, system, printing, policy, UI and logging. Every nested
 * object property starts as a new instance, so a model built with defaults has no null sections to
 * walk through. The two converters read time spans from JSON strings and turn text that will not
 * parse into a fallback value instead of throwing. LogLevelOverride holds one editable
 * context/level pair and sorts by context.
 */
using TALMEVIO.PersonalPrint.Service.Configuration;
using TALMEVIO.PersonalPrint.Service.Configuration.Auth;
using TALMEVIO.PersonalPrint.Service.Configuration.Printing;
using TALMEVIO.PersonalPrint.Service.Logging;
using Serilog.Events;
using System;
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace TALMEVIO.PersonalPrint.Service.Pages.Config
{
    /// <summary>
    /// Reads a TimeSpan from a JSON string with TimeSpan.TryParse, using current-culture rules.
    /// Text that will not parse, or a null string, becomes TimeSpan.Zero rather than an exception;
    /// for example, "1.02:03:04" reads as 1 day, 2 hours, 3 minutes and 4 seconds.
    /// </summary>
    public class BasicTimespanConverter : JsonConverter<TimeSpan>
    {
        public override TimeSpan Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            // GetString throws if the current token is neither a string nor null, so numbers in
            // JSON are not accepted.
            string val = reader.GetString();
            if (!TimeSpan.TryParse(val, out TimeSpan ts))
            {
                return default;
            }
            return ts;
        }

        public override void Write(Utf8JsonWriter writer, TimeSpan value, JsonSerializerOptions options)
        {
            // TimeSpan.ToString writes the constant format, such as "00:05:00" for five minutes,
            // which TryParse in Read accepts again.
            writer.WriteStringValue(value.ToString());
        }
    }


    /// <summary>
    /// Unlike BasicTimespanConverter, this falls back to null, so a missing or bad value stays
    /// distinguishable from a zero duration.
    /// </summary>
    public class BasicNullableTimespanConverter : JsonConverter<TimeSpan?>
    {
        public override TimeSpan? Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            string val = reader.GetString();
            if (val == null)
            {
                return default(TimeSpan?);
            }
            TimeSpan ts;
            if (TimeSpan.TryParse(val, out ts))
            {
                return ts;
            }
            else
            {
                return default(TimeSpan?);
            }
        }

        public override void Write(Utf8JsonWriter writer, TimeSpan? value, JsonSerializerOptions options)
        {
            // Passing a null string to WriteStringValue writes a JSON null literal, which Read
            // turns back into null.
            writer.WriteStringValue(value.HasValue ? value.Value.ToString() : null);
        }
    }

    // Model must match GeneralServiceConfig
    public class ConfigModel : GeneralServiceConfig
    {
        public bool IsHPAdvance { get; set; } = false;
        public bool AllowBrokerRegistration { get; set; } = false;
        public LoginConfiguration Login { get; set; } = new LoginConfiguration();
        public UserConfigModel User { get; set; } = new UserConfigModel();
        public SystemConfigModel System { get; set; } = new SystemConfigModel();
        public PrintingConfiguration Printing { get; set; } = new PrintingConfiguration();
        public PolicyConfigModel Policy { get; set; } = new PolicyConfigModel();
        public InitConfigModel Init { get; set; } = new InitConfigModel();
        public CustomizationConfiguration Customization { get; set; } = new CustomizationConfiguration();

        public UIConfigModel Manager { get; set; } = new UIConfigModel(); // UI settings

        public VspaConfiguration Vspa { get; set; } = new VspaConfiguration();
    }
    /// <summary>
    /// Ports default to 20406, 20407 and 20408. The directory, interval and certificate settings
    /// default to null, and nested sections default to fresh instances.
    /// </summary>
    public class SystemConfigModel
    {
        public int Port { get; set; } = 20406;

        public string SpoolDirectory { get; set; } = null;
        public string PrinterDirectory { get; set; } = null;
        public string DriverDirectory { get; set; } = null;

        public TimeSpan? UpdateInterval { get; set; } = null;
        public LinuxConfigModel Linux { get; set; } = new LinuxConfigModel();
        public MacOSConfigModel MacOS { get; set; } = new MacOSConfigModel();
        public AuditConfigModel Audit { get; set; } = new AuditConfigModel();
        public ServiceLoggingConfiguration Logging { get; set; } = new ServiceLoggingConfiguration();
        public WindowsEventsConfigModel WindowsSessionEvents { get; set; } = new WindowsEventsConfigModel();

        public int IppPort { get; set; } = 20407;

        public int LprPort { get; set; } = 20408;

        public bool EnsureIppConformance { get; set; } = false;

        public LPRServerConfigModel LPRServer { get; set; } = new LPRServerConfigModel();
    }

    public class LinuxConfigModel
    {
        public string PublicCertificatePath { get; set; } = null;
    }

    public class MacOSConfigModel
    {
        public string PublicCertificatePath { get; set; } = null;
    }

    public class AuditConfigModel
    {
        public bool IsEnabled { get; set; } = false;

        public TimeSpan? Interval { get; set; } = null;
        public string EndOn { get; set; } = null;
        public int Expire { get; set; } = 0;
        public int Purge { get; set; } = 0;
    }
    public class UserConfigModel
    {
        public ServiceLoggingConfiguration Logging { get; set; } = new ServiceLoggingConfiguration();

        // Enable IPC communication between services over TLS
        public bool EnableUserIPCOverTLS { get; set; } = false;
    }

    public class UIConfigModel
    {
        public ServiceLoggingConfiguration Logging { get; set; } = new ServiceLoggingConfiguration();
    }

    public class WindowsEventsConfigModel
    {
        /// <summary>
        /// Flag indicating whether the User Service should be run in response to a user logon event.
        /// Default is true.
        /// </summary>
        public bool RunUserServiceOnLogon { get; set; } = true;

        /// <summary>
        /// Duration the system service waits after logon to run the user service.
        /// </summary>
        public TimeSpan? UserServiceLogonDelay { get; set; } = null;

        /// <summary>
        /// Flag indicating whether the User Service should be run for a session that pre-existed
        /// the starting of the System Service.
        /// Default is true.
        /// </summary>
        public bool RunUserServiceForExistingSessions { get; set; } = true;

        /// <summary>
        /// Duration the system service waits after startup to run the user service for existing
        /// sessions.
        /// </summary>
        public TimeSpan? ExistingSessionDelay { get; set; } = null;
    }

    public class LPRServerConfigModel
    {
        /// <summary>
        /// Both LPR socket timeouts default to five minutes.
        /// </summary>
        public TimeSpan TcpSendTimeout { get; set; } = TimeSpan.FromMinutes(5);

        public TimeSpan TcpReceiveTimeout { get; set; } = TimeSpan.FromMinutes(5);
    }

    #region Log Level Overrides references in LoggingSettingsDialog.razor

    /// <summary>
    /// One editable row of a context-to-level override table.
    /// </summary>
    public class LogLevelOverride : IComparable
    {
        #region Construction

        /// <summary>
        /// Builds a blank row that the user has just added. NewRow marks it, and it is not valid
        /// until both fields are filled in.
        /// </summary>
        public LogLevelOverride()
        {
            Context = string.Empty;
            Level   = string.Empty;
            NewRow  = true;
        }

        /// <summary>
        /// Builds a row from an existing override. The level is stored as the enum name, for
        /// example "Warning" for LogEventLevel.Warning.
        /// </summary>
        public LogLevelOverride(KeyValuePair<string, LogEventLevel> kvp)
        {
            Context = kvp.Key;
            Level = kvp.Value.ToString();
            NewRow = false;
        }
        #endregion Construction


        #region Properties

        public string Context { get; set; }
        public string Level   { get; set; }

        public bool NewRow { get; set; }
        public bool IsContextValid => !string.IsNullOrEmpty(Context);
        /// <summary>
        /// Enum.TryParse is case-sensitive here, so "warning" fails while "Warning" passes. Numeric
        /// text also parses.
        /// </summary>
        public bool IsLevelValid =>
            Enum.TryParse(Level, out LogEventLevel _);

        public bool IsValid => IsContextValid && IsLevelValid;

        #endregion Properties


        #region IComparable methods

        /// <summary>
        /// Orders rows by context using a case-insensitive ordinal compare, so "Api" and "api"
        /// compare equal (0). A null or non-override argument returns -1, which places this row
        /// first. A null Context on this side counts as an empty string.
        /// </summary>
        public int CompareTo(object obj)
        {
            if (!(obj is LogLevelOverride other))
            {
                return -1;
            }

            return string.Compare(
                Context ?? string.Empty,
                other.Context,
                StringComparison.OrdinalIgnoreCase);
        }
        #endregion IComparable methods
    }
    #endregion Log Level Overrides references in LoggingSettingsDialog.razor
}
