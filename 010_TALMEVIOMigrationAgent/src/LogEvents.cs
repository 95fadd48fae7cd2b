/*
 * Builds the migration agent's catalog of log events as one sealed registry subclass whose
 * constructor creates each event message and stores it in a get-only property. Each event gets a
 * level, a numeric id, a format text with indexed placeholders, a description, one description per
 * generic argument, and two trailing strings. The generic type arguments fix what a caller must
 * supply when the event is raised, and their order matches the placeholder indices in the format.
 * The static Instance property holds one registry built when the type is initialized, although the
 * public constructor allows further instances. The events cover configuration polling, printer
 * scans, uploads to the web service, the printer-upgrade sequence, and the agent's exit and delay
 * decisions.
 */
namespace TALMEVIO.Migration.Agent
{
    #region Imports

    using TALMEVIO.Logging;
    using TALMEVIO.Logging.Events;
    using System;

    #endregion

    /// <summary>
    /// An event message registry dedicated to the migration agent library.
    /// </summary>
    public sealed class LogEvents : EventMessageRegistry
    {
        #region Constructor...

        /// <summary>
        /// A public, parameterless constructor.
        /// </summary>
        public LogEvents()
        {
            // Every event below uses the same argument order: this registry, a level, a numeric
            // id, the format text, a description, one description per generic argument, then two
            // trailing strings that are "None." for most events. Because each property is
            // get-only, this constructor is the only place it can be assigned. A property left out
            // here stays null, so each new event needs both a declaration below and an assignment
            // here.
            AgentProcessingPrinter = new EventMessage<string>(
                this,
                Level.Debug,
                67174401,
                "PROCESSING PRINTER - NAME({0})",
                "The details of the specified Windows printer are being retrieved and processed.",
                "The name of the Windows printer.",
                "None.",
                "None.");

            // Mirrors the previous event: Debug level, a single string argument for the printer
            // name, and the next consecutive id. Only the format and description differ, so the
            // pair can be told apart by id or by the leading words.
            AgentPrinterProcessingComplete = new EventMessage<string>(
                this,
                Level.Debug,
                67174402,
                "PRINTER PROCESSING COMPLETE - NAME({0})",
                "The details of the specified Windows printer have been retrieved and processed.",
                "The name of the Windows printer.",
                "None.",
                "None.");

            // Raised at Warning rather than Error. The printer name fills {0} and the Exception
            // fills {1}. The \r\n in the format puts the exception text on its own line below the
            // header, and the same layout is used by every later event with a trailing Exception.
            AgentFailedToRetrieveSupportedPDLs = new EventMessage<string, Exception>(
                this,
                Level.Warning,
                67174403,
                "FAILED TO RETRIEVE SUPPORTED PDLS FOR PRINTER - NAME({0}) ERROR:\r\n{1}",
                "An error occurred while attempting to retrieve the Printer Definition Languages supported by a Windows printer.",
                "The name of the Windows printer.",
                "The exception that occurred.",
                "None.",
                "None.");

            // Same shape as the supported-PDL failure: a string for the printer name, an
            // Exception, Warning level, and exception text that starts on a new line after ERROR:.
            // Only the id and wording differ.
            AgentFailedToRetrieveDeviceCapabilities = new EventMessage<string, Exception>(
                this,
                Level.Warning,
                67174404,
                "FAILED TO RETRIEVE DEVICE CAPABILITIES FOR PRINTER - NAME({0}) ERROR:\r\n{1}",
                "An error occurred while attempting to retrieve the basic device capabilities for a Windows printer.",
                "The name of the Windows printer.",
                "The exception that occurred.",
                "None.",
                "None.");

            // Carries only the port name and no Exception, at Warning level. The next event
            // reports a failure for the same kind of port data at Error level and includes the
            // Exception.
            AgentNoTcpIpDataForPort = new EventMessage<string>(
                this,
                Level.Warning,
                67174405,
                "NO STANDARD TCP/IP PORT MONITOR DATA FOUND FOR PORT - NAME({0})",
                "The expected Standard TCP/IP Port Monitor configuration data could not be retrieve for a Windows printer port.",
                "The name of the Windows printer port.",
                "None.",
                "None.");

            // Error-level counterpart to the previous event. It adds the Exception as the second
            // generic argument so that it fills {1}, which sits after the line break following
            // ERROR:.
            AgentFailedToRetrieveTcpIpDataForPort = new EventMessage<string, Exception>(
                this,
                Level.Error,
                67174406,
                "FAILED TO RETRIEVE STANDARD TCP/IP PORT MONITOR DATA FOR PORT - NAME({0}) ERROR:\r\n{1}",
                "An error occurred while attempting to retrieve the Standard TCP/IP Port Monitor configuration data for a Windows printer port.",
                "The name of the Windows printer port.",
                "The exception that occurred.",
                "None.",
                "None.");

            // Its three generic arguments map in order to {0}, {1} and {2}: the machine name, its
            // domain, then the Exception. The three argument descriptions after the main
            // description follow the same order, so reordering the type arguments would also
            // require reordering those strings and the placeholders.
            AgentFailedToDetermineMachineDN = new EventMessage<string, string, Exception>(
                this,
                Level.Error,
                67174407,
                "FAILED TO DETERMINE MACHINE DISTINGUISHED NAME - MACHINE({0}) DOMAIN({1}) ERROR:\r\n{2}",
                "An error occurred while attempting to look up the distinguished name for the specified machine.",
                "The machine NETBIOS name.",
                "The domain of the machine.",
                "The exception that occurred.",
                "None.",
                "None.");

            // Same three-argument layout as the machine lookup failure, with the user name in {0},
            // the user's domain in {1} and the Exception in {2}, at Error level.
            AgentFailedToDetermineUserDN = new EventMessage<string, string, Exception>(
                this,
                Level.Error,
                67174408,
                "FAILED TO DETERMINE USER DISTINGUISHED NAME - USER({0}) DOMAIN({1}) ERROR:\r\n{2}",
                "An error occurred while attempting to look up the distinguished name for the specified user.",
                "The user name.",
                "The domain of the user.",
                "The exception that occurred.",
                "None.",
                "None.");

            // Uses the non-generic EventMessage, so it takes no arguments and its format has no
            // placeholders. Only the two trailing strings follow the description, with no
            // per-argument descriptions between them.
            AgentRetrievingUpdatedConfig = new EventMessage(
                this,
                Level.Info,
                67174409,
                "RETRIEVING UPDATED CONFIGURATION FROM WEB SERVICE",
                "The agent is retrieving the latest configuration from the TALMEVIO Migration Web Service.",
                "None.",
                "None.");

            // Argument-free like the previous event and also at Info level. The two can be matched
            // as the start and end of one configuration request only by their consecutive ids and
            // wording.
            AgentReceivedUpdatedConfig = new EventMessage(
                this,
                Level.Info,
                67174410,
                "RECEIVED UPDATED CONFIGURATION FROM WEB SERVICE",
                "The agent received the latest configuration from the TALMEVIO Migration Web Service.",
                "None.",
                "None.");

            // Takes the web service URL as its only argument and carries no Exception. The log
            // line therefore shows where the request went but not why it failed, unlike the upload
            // failures further down.
            AgentFailedToRetrieveUpdatedConfig = new EventMessage<string>(
                this,
                Level.Error,
                67174411,
                "FAILED TO RETRIEVE UPDATED CONFIGURATION FROM WEB SERVICE - URL({0})",
                "The agent failed to retrieve the updated configuration from the TALMEVIO Migration Web Service.",
                "The URL of the web service.",
                "None.",
                "None.");

            // The generic argument is a double, not an int like the delay events near the end. The
            // SECONDS placeholder can therefore hold a fractional wait, and callers must pass a
            // double.
            AgentWaitingForNextEvent = new EventMessage<double>(
                this,
                Level.Debug,
                67174412,
                "WAITING FOR NEXT SCHEDULED EVENT - SECONDS({0})",
                "The agent is waiting the specified number of seconds for the next event, which may be a config update, scan, or printer upgrade.",
                "The total number of seconds the agent will wait until the next event.",
                "None.",
                "None.");

            // Error level. The single string carries the configured scan target as received, which
            // the description ties to the expected machine-name.machine-domain-name form.
            AgentInvalidScanTargetFormat = new EventMessage<string>(
                this,
                Level.Error,
                67174413,
                "SCAN TARGET NOT IN EXPECTED MACHINE.DOMAIN format - TARGET({0})",
                "The configured scan target is not in the expected machine-name.machine-domain-name format.",
                "The invalid scan target.",
                "None.",
                "None.");

            // Error level with only the URL as argument. Like the configuration failure, it
            // records where the agent asked but carries no Exception.
            AgentFailedToRetrieveClientAction = new EventMessage<string>(
                this,
                Level.Error,
                67174414,
                "COULD NOT RETRIEVE CLIENT ACTION FROM WEB SERVICE - URL({0})",
                "The agent failed to retrieve the action it should perform from the TALMEVIO Migration Web Service.",
                "The URL to the web service.",
                "None.",
                "None.");

            // Same shape as the previous event, a URL string at Error level. The two are
            // distinguished only by id and wording: one for no action received, one for an action
            // that was not recognized.
            AgentReceivedUnknownClientAction = new EventMessage<string>(
                this,
                Level.Error,
                67174415,
                "RECEIVED UNKNOWN CLIENT ACTION FROM WEB SERVICE - URL({0})",
                "The agent received an unexpected action from the TALMEVIO Migration Web Service.",
                "The URL to the web service.",
                "None.",
                "None.");

            // Info level because the service answering with no action is a normal outcome. The URL
            // is the only argument.
            AgentInstructedToDoNothing = new EventMessage<string>(
                this,
                Level.Info,
                67174416,
                "WEB SERVICE INDICATED THAT NO ACTION IS REQUIRED - URL({0})",
                "The agent received an indication from the TALMEVIO Migration Web Service that no action is currently required.",
                "The URL to the web service.",
                "None.",
                "None.");

            // The single string fills MODE. The argument description names the two modes,
            // workstation and print server, but the type is string, so any text passed in is
            // logged as given.
            AgentPerformingScan = new EventMessage<string>(
                this,
                Level.Info,
                67174417,
                "PERFORMING SCAN - MODE({0})",
                "A Windows printer scan is being performed in the specified mode.",
                "The type of scan being performed (workstation vs. print server).",
                "None.",
                "None.");

            // The only generic argument is Exception, so it fills {0}. The format places it on its
            // own line after ERROR:, with no printer or URL context in the message itself.
            AgentPrinterScanFailed = new EventMessage<Exception>(
                this,
                Level.Error,
                67174418,
                "PRINTER SCAN FAILED - ERROR:\r\n{0}",
                "A Windows printer scan failed.",
                "The exception that occurred.",
                "None.",
                "None.");

            // Takes a string and an int in that order: the URL fills {0} and the printer count
            // fills {1} under PRINTER-COUNT.
            AgentUploadingScanResults = new EventMessage<string, int>(
                this,
                Level.Info,
                67174419,
                "UPLOADING PRINTER SCAN RESULTS - URL({0}) PRINTER-COUNT({1})",
                "The results of a Windows printer scan are being uploaded to the TALMEVIO Migration Web Service.",
                "The URL to the web service.",
                "The number of printers found by the scan.",
                "None.",
                "None.");

            // Success counterpart of the upload start. It takes only the URL and no count.
            AgentScanResultsUploaded = new EventMessage<string>(
                this,
                Level.Info,
                67174420,
                "PRINTER SCAN RESULTS UPLOADED - URL({0})",
                "The results of a Windows printer scan were successfully uploaded to the TALMEVIO Migration Web Service.",
                "The URL to the web service.",
                "None.",
                "None.");

            // Error level, with the URL in {0} and the Exception in {1} on a new line. It
            // completes the start, success and failure set for scan uploads.
            AgentFailedToUploadScanResults = new EventMessage<string, Exception>(
                this,
                Level.Error,
                67174421,
                "FAILED TO UPLOAD PRINTER SCAN RESULTS - URL({0}) ERROR:\r\n{1}",
                "The agent failed to upload the results of a printer scan to the TALMEVIO Migration Web Service.",
                "The URL to the web service.",
                "The exception that occurred.",
                "None.",
                "None.");

            // Argument-free Info event. Its description lists the whole upgrade sequence: a fresh
            // scan, an upload to decide which printers change, then the printer adds and deletes.
            // The events up to AgentUpgradeComplete cover those steps.
            AgentPerformingUpgrade = new EventMessage(
                this,
                Level.Info,
                67174422,
                "PERFORMING PRINTER UPGRADE",
                "The agent is performing the process of upgrading printers, which includes a scan for the latest existing printers, upload to the service to determine which printers should be changed, and then the actual printer adds and deletes.",
                "None.",
                "None.");

            // URL-only Info event for the upload that precedes an upgrade. It has no printer
            // count, unlike the plain scan upload event.
            AgentUploadingScanForUpgrade = new EventMessage<string>(
                this,
                Level.Info,
                67174423,
                "UPLOADING PRINTER SCAN RESULTS FOR PRINTER UPGRADE - URL({0})",
                "The agent is uploading scan results to the TALMEVIO Migration Web Service in order to determine which printers should be upgraded.",
                "The URL to the web service.",
                "None.",
                "None.");

            // Error level with URL and Exception. It is the upgrade-path counterpart of the plain
            // scan upload failure and differs only in wording and id.
            AgentFailedToUploadScanForUpgrade = new EventMessage<string, Exception>(
                this,
                Level.Error,
                67174424,
                "FAILED TO UPLOAD PRINTER SCAN RESULTS FOR PRINTER UPGRADE - URL({0}) ERROR:\r\n{1}",
                "The agent failed to upload scan results to the TALMEVIO Migration Web Service while determining which printers should be upgraded.",
                "The URL to the web service.",
                "The exception that occurred.",
                "None.",
                "None.");

            // URL only with no Exception, at Error level, for a response from the service that did
            // not yield upgrade instructions.
            AgentFailedToRetrieveUpgradeInstructions = new EventMessage<string>(
                this,
                Level.Error,
                67174425,
                "FAILED TO RECEIVE UPGRADE INSTRUCTIONS FROM WEB SERVICE - URL({0})",
                "The agent failed to receive upgrade instructions from the TALMEVIO Migration Web Service.",
                "The URL to the web service.",
                "None.",
                "None.");

            // The single string is the expected file path that was checked, so the log shows
            // exactly where drvaddprt.exe was looked for.
            AgentFailedToFindDrvAddPrt = new EventMessage<string>(
                this,
                Level.Error,
                67174426,
                "FAILED TO FIND DRVADDPRT.EXE - PATH({0})",
                "The agent failed to locate the drvaddprt.exe executable on the local system.",
                "The expected path to the drvaddprt.exe executable.",
                "None.",
                "None.");

            // The int fills UPGRADE-COUNT and is described as the number of printers to be
            // upgraded.
            AgentReceivedUpgradeInstructions = new EventMessage<int>(
                this,
                Level.Info,
                67174427,
                "RECEIVED UPGRADE INSTRUCTIONS - UPGRADE-COUNT({0})",
                "The agent received the upgrade instructions from the TALMEVIO Migration Web Service.",
                "The number of printers to be upgraded.",
                "None.",
                "None.");

            // Takes string, string, bool: the original name fills {0}, the new name fills {1}, and
            // the bool fills DEFAULT in {2}. How true or false appears in the text depends on how
            // the bool is formatted.
            AgentUpgradingPrinter = new EventMessage<string, string, bool>(
                this,
                Level.Info,
                67174428,
                "UPGRADING PRINTER - ORIGINAL({0}) NEW({1}) DEFAULT({2})",
                "The agent is upgrading an original Windows printer to a new printer managed by VPSX/PDM.",
                "The original Windows printer name.",
                "The name of the new VPSX printer.",
                "Is the original printer the default Windows printer?",
                "None.",
                "None.");

            // The format puts the command on a new line, indented three spaces after COMMAND:, so
            // long command lines stay apart from the header.
            AgentExecutingDrvAddPrt = new EventMessage<string>(
                this,
                Level.Info,
                67174429,
                "EXECUTING PRINTER ADD - COMMAND:\r\n   {0}",
                "The agent is executing drvaddprt.exe to add a new printer managed by VPSX/PDM.",
                "The command being executed.",
                "None.",
                "None.");

            // Two strings: the printer name in {0} and the result in {1}. The result is passed as
            // text, so whatever string the caller supplies is logged as it is.
            AgentDrvAddPrtResult = new EventMessage<string, string>(
                this,
                Level.Info,
                67174430,
                "PRINTER ADD COMPLETE - NAME({0}) RESULT({1})",
                "The drvaddprt.exe command completed with the indicated result.",
                "The VPSX printer name for which the command was executed.",
                "The result of the command.",
                "None.",
                "None.");

            // First of three events for deleting the original printer: start here, then success or
            // failure in the next two. All three take the original printer name.
            AgentRemovingOriginalPrinter = new EventMessage<string>(
                this,
                Level.Info,
                67174431,
                "REMOVING ORIGINAL PRINTER - NAME({0})",
                "The agent is removing the original Windows printer.",
                "The original Windows printer name that is being removed.",
                "None.",
                "None.");

            // Success counterpart of the removal start. It takes the same single name argument at
            // Info level.
            AgentOriginalPrinterRemoved = new EventMessage<string>(
                this,
                Level.Info,
                67174432,
                "ORIGINAL PRINTER REMOVED SUCCESSFULLY - NAME({0})",
                "The agent successfully removed the original Windows printer.",
                "The original Windows printer name that was removed.",
                "None.",
                "None.");

            // Error level, with the original printer name in {0} and the Exception in {1} after
            // the line break.
            AgentFailedToRemoveOriginalPrinter = new EventMessage<string, Exception>(
                this,
                Level.Error,
                67174433,
                "FAILED TO REMOVE ORIGINAL PRINTER - NAME({0}) ERROR:\r\n{1}",
                "The agent failed to remove the original Windows printer.",
                "The original Windows printer name that failed to remove.",
                "The exception that occurred.",
                "None.",
                "None.");

            // Argument-free Info event closing the upgrade sequence opened by
            // AgentPerformingUpgrade.
            AgentUpgradeComplete = new EventMessage(
                this,
                Level.Info,
                67174434,
                "PRINTER UPGRADE COMPLETE",
                "The agent has completed the printer upgrade process.",
                "None.",
                "None.");

            // Info level, with the name of the machine being scanned as the only argument. The
            // next few events share this machine argument.
            AgentRetrievingPrinters = new EventMessage<string>(
                this,
                Level.Info,
                67174435,
                "RETRIEVING PRINTERS - MACHINE({0})",
                "Basic printer information is being retrieved from the specified machine.",
                "The machine being scanned for printer information.",
                "None.",
                "None.");

            // Same machine-only shape as the previous event, for the port listing step of a scan.
            AgentRetrievingPrinterPorts = new EventMessage<string>(
                this,
                Level.Info,
                67174436,
                "RETRIEVING PRINTER PORTS - MACHINE({0})",
                "Printer port information is being retrieved from the specified machine.",
                "The machine being scanned for printer port information.",
                "None.",
                "None.");

            // Same machine-only shape. The next two events report the outcome of this step: a
            // count on success, or an Exception on failure.
            AgentIdentifyingVpsxPdmPrinters = new EventMessage<string>(
                this,
                Level.Info,
                67174437,
                "IDENTIFYING VPSX/PDM MANAGED PRINTERS - MACHINE({0})",
                "The list of VPSX/PDM managed printers is being retrieved from the specified machine.",
                "The machine being scanned for VPSX/PDM managed printers.",
                "None.",
                "None.");

            // Takes the machine in {0} and the int count of identified printers in {1} under
            // COUNT.
            AgentVpsxPdmPrintersIdentified = new EventMessage<string, int>(
                this,
                Level.Info,
                67174438,
                "VPSX/PDM MANAGED PRINTERS IDENTIFIED - MACHINE({0}) COUNT({1})",
                "The specified number of VPSX/PDM managed printers were identified on the machine.",
                "The machine on which VPSX/PDM managed printers were identified.",
                "The number of VPSX/PDM managed printers that were identified.",
                "None.",
                "None.");

            // Logged at Info level, although it carries an Exception in {1} like the Warning and
            // Error events elsewhere in this registry. A filter on Warning or above would not show
            // it.
            AgentFailedToIdentifyVpsxPdmPrinters = new EventMessage<string, Exception>(
                this,
                Level.Info,
                67174439,
                "COULD NOT LOCATE VPSX/PDM MANAGED PRINTERS - MACHINE({0}) ERROR:\r\n{1}",
                "The list of VPSX/PDM managed printers could not be retrieved from the specified machine.",
                "The machine that was scanned for VPSX/PDM managed printers.",
                "The exception that occurred.",
                "None.",
                "None.");

            // Machine-only Info event for the step that reads the details of Standard TCP/IP
            // ports.
            AgentRetrievingStandardTcpIpPorts = new EventMessage<string>(
                this,
                Level.Info,
                67174440,
                "RETRIEVING DETAILS OF STANDARD TCP/IP PORTS - MACHINE({0})",
                "Standard TCP/IP printer port information is being retrieved from the specified machine.",
                "The machine being scanned for standard TCP/IP port information.",
                "None.",
                "None.");

            // Debug level, so it only shows when debug output is enabled. The single string is the
            // name of the printer that matched the known device list.
            AgentIgnoringKnownDevice = new EventMessage<string>(
                this,
                Level.Debug,
                67174441,
                "IGNORING KNOWN DEVICE - NAME({0})",
                "The printer with the specified name is being ignored due to a matching entry in the known device list.",
                "The name of the printer being ignored.",
                "None.",
                "None.");

            // The id jumps from 67174441 to 67174448, so 67174442 through 67174447 are not used in
            // this registry. The URL fills {0} and the int count of upgraded printers fills {1}.
            AgentUploadingUpgradeResults = new EventMessage<string, int>(
                this,
                Level.Info,
                67174448,
                "UPLOADING PRINTER UPGRADE RESULTS - URL({0}) PRINTER-COUNT({1})",
                "The results of a Windows printer upgrade are being uploaded to the TALMEVIO Migration Web Service.",
                "The URL to the web service.",
                "The number of printers upgraded by the agent.",
                "None.",
                "None.");

            // Success counterpart of the upgrade-result upload. It takes only the URL.
            AgentUpgradeResultsUploaded = new EventMessage<string>(
                this,
                Level.Info,
                67174449,
                "PRINTER UPGRADE RESULTS UPLOADED - URL({0})",
                "The results of a Windows printer upgrade were successfully uploaded to the TALMEVIO Migration Web Service.",
                "The URL to the web service.",
                "None.",
                "None.");

            // Error level, with the URL in {0} and the Exception in {1}, completing the start,
            // success and failure set for upgrade-result uploads.
            AgentFailedToUploadUpgradeResults = new EventMessage<string, Exception>(
                this,
                Level.Error,
                67174450,
                "FAILED TO UPLOAD PRINTER UPGRADE RESULTS - URL({0}) ERROR:\r\n{1}",
                "The agent failed to upload the results of a printer upgrade to the TALMEVIO Migration Web Service.",
                "The URL to the web service",
                "The exception that occured",
                "None.",
                "None.");

            // Debug level with two strings in order: the printer name in {0}, then the port name
            // in {1}.
            AgentRetrievingPrintServerTcpIpPort = new EventMessage<string, string>(
                this,
                Level.Debug,
                67174451,
                "RETRIEVING TCP/IP PORT DATA FOR PRINT SERVER PRINTER - PRINTER({0}) PORT({1})",
                "The agent is retrieving Standard TCP/IP printer port information from a Windows Print Server for the specified printer name and port name.",
                "The name of the printer for which the Standard TCP/IP printer port data is being retrieved.",
                "The name of the Standard TCP/IP printer port for which data is being retrieved.",
                "None.",
                "None.");

            // Warning level, with the same printer and port order as the previous event plus the
            // Exception in {2} after the line break.
            AgentFailedToRetrievePrintServerTcpIpPort = new EventMessage<string, string, Exception>(
                this,
                Level.Warning,
                67174452,
                "FAILED TO RETRIEVE TCP/IP PORT DATA FROM PRINT SERVER - PRINTER({0}) PORT({1}) ERROR:\r\n{2}",
                "The agent failed to retrieve Standard TCP/IP printer port information from a Windows Print Server for the specified printer name and port name.",
                "The name of the printer for which the Standard TCP/IP printer port data could not be retrieved.",
                "The name of the Standard TCP/IP printer port for which data could not be retrieved.",
                "The exception that occurred.",
                "None.",
                "None.");

            // Argument-free Info event. Its format is a mixed-case sentence rather than the
            // upper-case header style of the other events.
            AgentExitingDueToIsMigrationActiveSetToFalse = new EventMessage(
                this,
                Level.Info,
                67174453,
                "IsMigrationActive detected as false, agent exiting.",
                "The agent exits immediately when IsMigrationActive is set to false.",
                "None.",
                "None.");

            // Argument-free Error event for an UploadTargetKey with no value. The next event
            // covers the case where the key holds its default value.
            AgentExitingDueToUploadTargetKeyEmpty = new EventMessage(
                this,
                Level.Error,
                67174454,
                "UploadTargetKey missing value, agent exiting.",
                "The agent exits immediately when UploadTargetKey is missing.",
                "None.",
                "None.");

            // Argument-free Error event, separate from the empty-key case, so the two exit reasons
            // have distinct ids.
            AgentExitingDueToUploadTargetKeyDefaultBad = new EventMessage(
                this,
                Level.Error,
                67174455,
                "UploadTargetKey set to default bad value, agent exiting.",
                "The agent exits immediately when UploadTargetKey is set to its default, bad value.",
                "None.",
                "None.");

            // Takes an int that fills the single placeholder after DELAY IN MINUTES. Callers pass
            // a whole number, because the type is int.
            AgentDelayBeforeAction = new EventMessage<int>(
                this,
                Level.Info,
                67174456,
                "DELAYING BEFORE PERFORMING ACTION - DELAY IN MINUTES: {0}",
                "The service requested a delay before executing an action.",
                "The number of seconds the agent will delay before performing the action.",
                "None.",
                "None.");

            // The int fills DELAY IN SECONDS. The description gives the reason as spreading out
            // contact with the service when many log-ons happen at once.
            AgentDelayBeforeStart = new EventMessage<int>(
                this,
                Level.Info,
                67174457,
                "DELAYING BEFORE FIRST CONTACT WITH SERVICE - DELAY IN SECONDS: {0}",
                "The client will delay before executing an action to help space out potential massive log-on instances.",
                "The number of seconds the agent will delay before attempting to contact the service.",
                "None.",
                "None.");

            // Same int-seconds shape as the previous event. Per the description, this delay is
            // requested by the service under high load, after which the agent asks for its action
            // again.
            AgentDelayAskAgainLater = new EventMessage<int>(
                this,
                Level.Info,
                67174458,
                "SERVICE REQUESTED AGENT DELAY AND THEN ASK FOR ACTION AGAIN - DELAY IN SECONDS: {0}",
                "The service indicated that current load is high, and that client should wait a while and ask again. This is expected if the actual action would be migration, and there are many migrations that have been instructed in a short amount of time.",
                "The number of seconds the agent will delay before attempting to contact the service.",
                "None.",
                "None.");

            // The first trailing string is not "None." here: it states the fallback to
            // EnumPrinters with info level 1 followed by individual GetPrinter calls. The server
            // path fills {0} and the Exception fills {1}.
            AgentDetailedPrinterQueryFailed = new EventMessage<string, Exception>(
                this,
                Level.Warning,
                67174459,
                "DETAILED PRINTER QUERY VIA ENUMPRINTERS(2) FAILED, ATTEMPTING ENUMPRINTERS(1) INSTEAD - SERVER({0}) ERROR:\r\n{1}",
                "An attempt to call EnumPrinters with an info level of 2 failed.  The agent is falling back instead to using an info level of 1 and then retrieving the details for each printer individually using GetPrinter.",
                "The server path used in the failed EnumPrinters call.",
                "The exception that occurred.",
                "The agent will instead attempt to use EnumPrinters with an info level of 1 to get the list of printers, followed by individual GetPrinter calls for each printer",
                "None.");

            // Four generic arguments fill {0} to {3} in order: server path, printer name, the int
            // info level passed to GetPrinter, then the Exception. The first trailing string
            // records that the printer is still inventoried despite missing detail.
            AgentIndividualPrinterScanFailed = new EventMessage<string, string, int, Exception>(
                this,
                Level.Warning,
                67174460,
                "FAILED TO RETRIEVE DETAILS FOR INDIVIDUAL PRINTER - SERVER({0}) PRINTER({1}) LEVEL({2}) ERROR:\r\n{3}",
                "An attempt to use GetPrinter to retrieve the details of an individual printer failed.",
                "The server path used in GetPrinter call.",
                "The name of the printer.",
                "The info level passed to the GetPrinter method.",
                "The exception that occurred.",
                "Some detail of the printer will not be available, however the printer will still be inventoried and added to the database.",
                "None.");

            // Three arguments: server path in {0}, printer name in {1}, Exception in {2}. As with
            // the previous event, the first trailing string says the printer is still inventoried.
            AgentOpenIndividualPrinterFailed = new EventMessage<string, string, Exception>(
                this,
                Level.Warning,
                67174461,
                "FAILED TO OPEN CONNECTION FOR INDIVIDUAL PRINTER - SERVER({0}) PRINTER({1}) ERROR:\r\n{2}",
                "An attempt to call OpenPrinter to open a connection to an individual printer failed.",
                "The server path of the Windows Print Server.",
                "The name of the printer for which the OpenPrinter call failed.",
                "The exception that occurred.",
                "Some detail of the printer will not be available, however the printer will still be inventoried and added to the database.",
                "None.");

            // Highest id in this registry. Two strings at Info level: the original name in {0} and
            // the managed base name in {1}. The description states that a match means the original
            // printer is kept.
            AgentPrinterBaseNamesMatch = new EventMessage<string, string>(
                this,
                Level.Info,
                67174462,
                "PRINTER NAMES MATCH - ORIGINAL({0}) NEW({1})",
                "The original printer name and the new printer name match. The agent will not remove the printer.",
                "The original Windows printer name.",
                "The managed printer basename of the newly installed printer.",
                "None.",
                "None.");
        }

        #endregion

        #region Properties...

        /// <summary>
        /// Gets the singleton instance of the event message registry.
        /// </summary>
        public static LogEvents Instance { get; } = new LogEvents();

        /// <summary>
        /// Gets event #67174401
        /// </summary>
        public EventMessage<string> AgentProcessingPrinter { get; }

        /// <summary>
        /// Gets event #67174402
        /// </summary>
        public EventMessage<string> AgentPrinterProcessingComplete { get; }

        /// <summary>
        /// Gets event #67174403
        /// </summary>
        public EventMessage<string, Exception> AgentFailedToRetrieveSupportedPDLs { get; }

        /// <summary>
        /// Gets event #67174404
        /// </summary>
        public EventMessage<string, Exception> AgentFailedToRetrieveDeviceCapabilities { get; }

        /// <summary>
        /// Gets event #67174405
        /// </summary>
        public EventMessage<string> AgentNoTcpIpDataForPort { get; }

        /// <summary>
        /// Gets event #67174406
        /// </summary>
        public EventMessage<string, Exception> AgentFailedToRetrieveTcpIpDataForPort { get; }

        /// <summary>
        /// Gets event #67174407
        /// </summary>
        public EventMessage<string, string, Exception> AgentFailedToDetermineMachineDN { get; }

        /// <summary>
        /// Gets event #67174408
        /// </summary>
        public EventMessage<string, string, Exception> AgentFailedToDetermineUserDN { get; }

        /// <summary>
        /// Gets event #67174409
        /// </summary>
        public EventMessage AgentRetrievingUpdatedConfig { get; }

        /// <summary>
        /// Gets event #67174410
        /// </summary>
        public EventMessage AgentReceivedUpdatedConfig { get; }

        /// <summary>
        /// Gets event #67174411
        /// </summary>
        public EventMessage<string> AgentFailedToRetrieveUpdatedConfig { get; }

        /// <summary>
        /// Gets event #67174412
        /// </summary>
        public EventMessage<double> AgentWaitingForNextEvent { get; }

        /// <summary>
        /// Gets event #67174413
        /// </summary>
        public EventMessage<string> AgentInvalidScanTargetFormat { get; }

        /// <summary>
        /// Gets event #67174414
        /// </summary>
        public EventMessage<string> AgentFailedToRetrieveClientAction { get; }

        /// <summary>
        /// Gets event #67174415
        /// </summary>
        public EventMessage<string> AgentReceivedUnknownClientAction { get; }

        /// <summary>
        /// Gets event #67174416
        /// </summary>
        public EventMessage<string> AgentInstructedToDoNothing { get; }

        /// <summary>
        /// Gets event #67174417
        /// </summary>
        public EventMessage<string> AgentPerformingScan { get; }

        /// <summary>
        /// Gets event #67174418
        /// </summary>
        public EventMessage<Exception> AgentPrinterScanFailed { get; }

        /// <summary>
        /// Gets event #67174419
        /// </summary>
        public EventMessage<string, int> AgentUploadingScanResults { get; }

        /// <summary>
        /// Gets event #67174420
        /// </summary>
        public EventMessage<string> AgentScanResultsUploaded { get; }

        /// <summary>
        /// Gets event #67174421
        /// </summary>
        public EventMessage<string, Exception> AgentFailedToUploadScanResults { get; }

        /// <summary>
        /// Gets event #67174422
        /// </summary>
        public EventMessage AgentPerformingUpgrade { get; }

        /// <summary>
        /// Gets event #67174423
        /// </summary>
        public EventMessage<string> AgentUploadingScanForUpgrade { get; }

        /// <summary>
        /// Gets event #67174424
        /// </summary>
        public EventMessage<string, Exception> AgentFailedToUploadScanForUpgrade { get; }

        /// <summary>
        /// Gets event #67174425
        /// </summary>
        public EventMessage<string> AgentFailedToRetrieveUpgradeInstructions { get; }

        /// <summary>
        /// Gets event #67174426
        /// </summary>
        public EventMessage<string> AgentFailedToFindDrvAddPrt { get; }

        /// <summary>
        /// Gets event #67174427
        /// </summary>
        public EventMessage<int> AgentReceivedUpgradeInstructions { get; }

        /// <summary>
        /// Gets event #67174428
        /// </summary>
        public EventMessage<string, string, bool> AgentUpgradingPrinter { get; }

        /// <summary>
        /// Gets event #67174429
        /// </summary>
        public EventMessage<string> AgentExecutingDrvAddPrt { get; }

        /// <summary>
        /// Gets event #67174430
        /// </summary>
        public EventMessage<string, string> AgentDrvAddPrtResult { get; }

        /// <summary>
        /// Gets event #67174431
        /// </summary>
        public EventMessage<string> AgentRemovingOriginalPrinter { get; }

        /// <summary>
        /// Gets event #67174432
        /// </summary>
        public EventMessage<string> AgentOriginalPrinterRemoved { get; }

        /// <summary>
        /// Gets event #67174433
        /// </summary>
        public EventMessage<string, Exception> AgentFailedToRemoveOriginalPrinter { get; }

        /// <summary>
        /// Gets event #67174434
        /// </summary>
        public EventMessage AgentUpgradeComplete { get; }

        /// <summary>
        /// Gets event #67174448
        /// </summary>
        public EventMessage<string, int> AgentUploadingUpgradeResults { get; }

        /// <summary>
        /// Gets event #67174449
        /// </summary>
        public EventMessage<string> AgentUpgradeResultsUploaded { get; }

        /// <summary>
        /// Gets event #67174450
        /// </summary>
        public EventMessage<string, Exception> AgentFailedToUploadUpgradeResults { get; }

        /// <summary>
        /// Gets event #67174435
        /// </summary>
        public EventMessage<string> AgentRetrievingPrinters { get; }

        /// <summary>
        /// Gets event #67174436
        /// </summary>
        public EventMessage<string> AgentRetrievingPrinterPorts { get; }

        /// <summary>
        /// Gets event #67174437
        /// </summary>
        public EventMessage<string> AgentIdentifyingVpsxPdmPrinters { get; }

        /// <summary>
        /// Gets event #67174438
        /// </summary>
        public EventMessage<string, int> AgentVpsxPdmPrintersIdentified { get; }

        /// <summary>
        /// Gets event #67174439
        /// </summary>
        public EventMessage<string, Exception> AgentFailedToIdentifyVpsxPdmPrinters { get; }

        /// <summary>
        /// Gets event #67174440
        /// </summary>
        public EventMessage<string> AgentRetrievingStandardTcpIpPorts { get; }

        /// <summary>
        /// Gets event #67174441
        /// </summary>
        public EventMessage<string> AgentIgnoringKnownDevice { get; }

        /// <summary>
        /// Gets event #67174451
        /// </summary>
        public EventMessage<string, string> AgentRetrievingPrintServerTcpIpPort { get; }

        /// <summary>
        /// Gets event #67174452
        /// </summary>
        public EventMessage<string, string, Exception> AgentFailedToRetrievePrintServerTcpIpPort { get; }

        /// <summary>
        /// Gets event #67174453
        /// </summary>
        public EventMessage AgentExitingDueToIsMigrationActiveSetToFalse { get; }

        /// <summary>
        /// Gets event #67174454
        /// </summary>
        public EventMessage AgentExitingDueToUploadTargetKeyEmpty { get; }

        /// <summary>
        /// Gets event #67174455
        /// </summary>
        public EventMessage AgentExitingDueToUploadTargetKeyDefaultBad { get; }

        /// <summary>
        /// Gets event #67174456
        /// </summary>
        public EventMessage<int> AgentDelayBeforeAction { get; }

        /// <summary>
        /// Gets event #67174457
        /// </summary>
        public EventMessage<int> AgentDelayBeforeStart { get; }

        /// <summary>
        /// Gets event #67174458
        /// </summary>
        public EventMessage<int> AgentDelayAskAgainLater { get; }

        /// <summary>
        /// Gets event #67174459
        /// </summary>
        public EventMessage<string, Exception> AgentDetailedPrinterQueryFailed { get; }

        /// <summary>
        /// Gets event #67174460
        /// </summary>
        public EventMessage<string, string, int, Exception> AgentIndividualPrinterScanFailed { get; }

        /// <summary>
        /// Gets event #67174461
        /// </summary>
        public EventMessage<string, string, Exception> AgentOpenIndividualPrinterFailed { get; }

        /// <summary>
        /// Gets event #67174462
        /// </summary>
        public EventMessage<string, string> AgentPrinterBaseNamesMatch { get; }
        #endregion

    }
}
