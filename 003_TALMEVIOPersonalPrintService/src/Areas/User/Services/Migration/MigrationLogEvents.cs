/*
 * Defines the migration agent's log events as a registry of typed messages, reached through the
 * shared Instance that MigrationService uses. The constructor builds each message once into a
 * get-only property; a message carries its registry, a severity, a numeric id, a format template,
 * a description, one description per generic argument, and two closing strings stating the effect
 * and the action to take, as AgentScanFailedToStart shows.
 */
using TALMEVIO.Logging;
using TALMEVIO.Logging.Events;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Migration
{
    public sealed class MigrationLogEvents : EventMessageRegistry
    {
        // Static singleton instance
        public static MigrationLogEvents Instance { get; } = new ();

        /// <summary>
        /// The generic arguments give the types of the template placeholders in order: for
        /// AgentStarting, {0} is the executable name and {1} its version.
        /// </summary>
        public EventMessage<string, string> AgentStarting { get; }
        public EventMessage AgentReportingToConsole { get; }
        public EventMessage<string> AgentReportingToService { get; }
        public EventMessage<Exception> AgentScanFailedToStart { get; }
        public EventMessage AgentShuttingDown { get; }
        public EventMessage<string> AgentBadCommandLineParameters { get; }

        public MigrationLogEvents() : base()
        {
            // Ids run consecutively from this value, one per event, so every message here has a
            // distinct id.
            AgentStarting = new(
                this,
                Level.Information,
                67239937,
                "STARTING {0} - VERSION({1})",
                "The TALMEVIO.Migration.Agent is starting.",
                "The name of the executable.",
                "The version of the executable.",
                "None.",
                "None."
            );

            // With no generic arguments there are no placeholders and no parameter descriptions,
            // so only the description and the two closing strings follow the template.
            AgentReportingToConsole = new(
                this,
                Level.Information,
                67239938,
                "RESULTS WILL BE WRITTEN TO THE CONSOLE",
                "The agent will write the results of its processing to the console, without reporting them to the web service.",
                "None.",
                "None."
            );

            AgentReportingToService = new(
                this,
                Level.Information,
                67239939,
                "RESULTS WILL BE REPORTED TO THE WEB SERVICE - URL({0})",
                "The agent will report the results of its processing to the TALMEVIO Migration Web Service.",
                "The URL to which the results will be reported.",
                "None.",
                "None."
            );

            // The \r\n in the template puts the exception text on the lines below the headline;
            // AgentBadCommandLineParameters does the same for its usage string.
            AgentScanFailedToStart = new(
                this,
                Level.Critical,
                67239940,
                "FAILED TO START SCAN PROCESS - ERROR:\r\n{0}",
                "The agent failed to begin its scan process.",
                "The exception that occurred.",
                "The agent scan will not be performed.",
                "Contact TALMEVIO technical support."
            );

            AgentShuttingDown = new(
                this,
                Level.Information,
                67239941,
                "RECEIVED SHUT DOWN REQUEST - EXITING...",
                "The agent received a request to exit cleanly and is beginning to do so.",
                "None.",
                "None."
            );

            AgentBadCommandLineParameters = new(
                this,
                Level.Information,
                67239942,
                "RECEIVED A BAD COMMAND-LINE PARAMETER - EXITING...\r\n{0}",
                "The agent was started with an invalid or missing command-line parmeter and will exit.",
                "The command-line paramaters usage string to display for reference.",
                "None.",
                "None."
            );
        }
    }
}
