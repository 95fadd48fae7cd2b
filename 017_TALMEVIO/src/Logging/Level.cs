namespace TALMEVIO.Logging
{
    /// <summary>
    /// Levels increase with severity, so comparing values orders them.
    /// </summary>
    public enum Level
    {
        /// <summary>
        /// Sits below every real level.
        /// </summary>
        INVALID = -1,
        //
        // Summary:
        //     Represents the default logging level. Same as ALL.
        TRACE = 0,
        //
        // Summary:
        //     Represents the default logging level. Same as TRACE.
        ALL = 0,
        //
        // Summary:
        //     Represents a lower level of logging detail useful for system debugging.
        DEBUG = 1,
        //
        // Summary:
        //     Represents a normal logging detail level.
        INFO = 2,
        //
        // Summary:
        //     Represents warnings that may need to be investigated.
        WARNING = 3,
        //
        // Summary:
        //     Represents failures that the software knows how to recover from. Recoverable errors should be retried, but
        //     then might fail eventually.
        ERROR = 4,
        //
        // Summary:
        //     Represents failures that cannot be recovered from. The software cannot continue running under these conditions.
        FATAL = 5,
        //
        // Summary:
        //     Turns off logging.
        OFF = int.MaxValue,
        //
        // Summary:
        //     Pascal-case names of the levels above, as used by callers.
        Trace = TRACE, Debug = DEBUG, Info = INFO, Information = INFO, Warning = WARNING, Error = ERROR, Fatal = FATAL, Critical = FATAL
    }
}
