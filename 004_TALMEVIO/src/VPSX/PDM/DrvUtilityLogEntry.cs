/*
 * Parses one line of a utility log into a DrvUtilityLogEntry, and its properties can only be set
 * by that parser. TryParse splits the line into a type word before the first colon, then two
 * parenthesized fields (source file and source line), then the trailing text. It then sorts the
 * type word case-insensitively. For Status lines, the first word of the text may become a numeric
 * status. Info lines are checked for the command-line-argument and exit-code forms that
 * DrvUtilityMonitor uses to follow a printer install or delete.
 */
namespace TALMEVIO.VPSX.PDM {
    public class DrvUtilityLogEntry {
        public string? LogFilePath { get; private set; }
        public DrvUtilityLogType LogType { get; private set; }
        public string? SourceFile { get; private set; }
        public string? SourceLine { get; private set; }
        public string? Text { get; private set; }
        /// <summary>
        /// Stays None unless a Status line's text starts with a number that is a defined
        /// DrvUtilityStatusType value.
        /// </summary>
        public DrvUtilityStatusType StatusType { get; private set; } = DrvUtilityStatusType.None;
        public bool IsCommandLineArgument { get; private set; }
        public int? CommandLineArgumentIndex { get; private set; }
        public string? CommandLineArgumentValue { get; private set; }
        public bool IsExitCode { get; private set; }
        public int? ExitCodeValue { get; private set; }

        private const string CommandLineArgPrefix = "Command line argument (";
        private const string ExitCodePrefix = "Exiting utility: rc (";

        /// <summary>
        /// Returns false with entry null when the colon or either parenthesis pair is missing; an
        /// unknown type word still succeeds as Unsupported. Example: "INFO: (a.c) (42) Exiting
        /// utility: rc (3)" gives SourceFile "a.c", SourceLine "42", Text "Exiting utility: rc
        /// (3)", then IsExitCode true with ExitCodeValue 3.
        /// </summary>
        public static bool TryParse(string logFilePath, string line, out DrvUtilityLogEntry? entry) {
            entry = null;

            int typeIdx = line.IndexOf(':');
            if (typeIdx == -1) {
                // no log type
                return false;
            }

            // The type word is not trimmed, so "INFO :" becomes "INFO " and falls into the
            // Unsupported case.
            string logTypeText = line.Substring(0, typeIdx);

            // Each search starts past the previous match, so both pairs must follow the colon in
            // order; any text between them is dropped.
            int openParenIdx1 = line.IndexOf('(', typeIdx + 1);
            if (openParenIdx1 == -1) {
                // no opening paren for log's source file
                return false;
            }

            int closeParenIdx1 = line.IndexOf(')', openParenIdx1 + 1);
            if (closeParenIdx1 == -1) {
                // no closing paren for log's source file
                return false;
            }

            int openParenIdx2 = line.IndexOf('(', closeParenIdx1 + 1);
            if (openParenIdx2 == -1) {
                // no opening paren for log's file line number
                return false;
            }

            int closeParenIdx2 = line.IndexOf(')', openParenIdx2 + 1);
            if (closeParenIdx2 == -1) {
                // not closing paren for log's file line number
                return false;
            }

            entry = new DrvUtilityLogEntry {
                LogFilePath = logFilePath,
                LogType = DrvUtilityLogType.None
            };
            entry.SourceFile = line.Substring(openParenIdx1 + 1, closeParenIdx1 - openParenIdx1 - 1).Trim();
            entry.SourceLine = line.Substring(openParenIdx2 + 1, closeParenIdx2 - openParenIdx2 - 1).Trim();
            entry.Text = line.Substring(closeParenIdx2 + 1).Trim();

            switch (logTypeText.ToUpperInvariant()) {
                case "STATUS":
                    entry.LogType = DrvUtilityLogType.Status;
                    CheckStatusType(entry);
                    break;
                case "INFO":
                    entry.LogType = DrvUtilityLogType.Info;
                    // The two prefixes differ at their first character, so at most one of these
                    // checks sets its flag.
                    CheckForCommandLineArg(entry);
                    CheckForExitCode(entry);
                    break;
                case "DEBUG":
                    entry.LogType = DrvUtilityLogType.Debug;
                    break;
                case "ERROR":
                    entry.LogType = DrvUtilityLogType.Error;
                    break;
                default:
                    entry.LogType = DrvUtilityLogType.Unsupported;
                    break;
            }

            return true;
        }

        /// <summary>
        /// Recognises text like "Command line argument (2) (a(b))". The number before the first
        /// closing parenthesis becomes the index. The value runs from the next opening parenthesis
        /// to the last closing one, so here it is "a(b)".
        /// </summary>
        private static void CheckForCommandLineArg(DrvUtilityLogEntry entry) {
            if (!entry.Text!.StartsWith(CommandLineArgPrefix)) {
                return;
            }

            int searchIdx = CommandLineArgPrefix.Length;
            int closeArgParen = entry.Text.IndexOf(')', searchIdx);
            if (closeArgParen == -1) {
                return;
            }

            int openValueParen = entry.Text.IndexOf('(', closeArgParen + 1);
            if (openValueParen == -1) {
                return;
            }

            int closeValueParen = entry.Text.LastIndexOf(')');
            if (closeValueParen == -1 || closeValueParen < openValueParen) {
                return;
            }

            int argIdx;
            // Nothing is set unless the index parses as an int, so a partly matching line leaves
            // all three properties at their defaults.
            if (!int.TryParse(entry.Text.Substring(searchIdx, closeArgParen - searchIdx), out argIdx)) {
                return;
            }

            entry.CommandLineArgumentIndex = argIdx;
            entry.CommandLineArgumentValue = entry.Text.Substring(openValueParen + 1, closeValueParen - openValueParen - 1);
            entry.IsCommandLineArgument = true;
        }

        /// <summary>
        /// The int between the prefix and the next closing parenthesis becomes the exit code; text
        /// after it is ignored.
        /// </summary>
        private static void CheckForExitCode(DrvUtilityLogEntry entry) {
            if (!entry.Text!.StartsWith(ExitCodePrefix)) {
                return;
            }

            int searchIdx = ExitCodePrefix.Length;
            int closeArgParen = entry.Text.IndexOf(')', searchIdx);
            if (closeArgParen == -1) {
                return;
            }

            int exitCodeVal;
            if (!int.TryParse(entry.Text.Substring(searchIdx, closeArgParen - searchIdx), out exitCodeVal)) {
                return;
            }

            entry.IsExitCode = true;
            entry.ExitCodeValue = exitCodeVal;
        }

        /// <summary>
        /// Only the text up to the first space is parsed. "3 done" gives 3 if 3 is defined in
        /// DrvUtilityStatusType; a non-numeric first word leaves StatusType as None.
        /// </summary>
        private static void CheckStatusType(DrvUtilityLogEntry entry) {
            string statusText = entry.Text!;
            int wsIdx = statusText.IndexOf(' ');
            if (wsIdx != -1) {
                statusText = statusText.Substring(0, wsIdx);
            }

            int statusVal;
            if (int.TryParse(statusText, out statusVal)) {
                if (Enum.IsDefined<DrvUtilityStatusType>((DrvUtilityStatusType)statusVal)) {
                    entry.StatusType = (DrvUtilityStatusType)statusVal;
                }
            }
        }
    }
}
