/*
 * Signals a failed dotnet host run, carrying either its non-zero exit code and error output, or a
 * message wrapping another exception.
 */
namespace TALMEVIO.DotNetCore
{
    public class DotNetHostExecutionException : Exception
    {
        public DotNetHostExecutionException(int exitCode, string errorOutput)
            : base($"DotNetHost non-zero exit code detected: {exitCode}")
        {
            ExitCode = exitCode;
            ErrorOutput = errorOutput;
        }

        public DotNetHostExecutionException(string message, Exception innerException) : base(message, innerException)
        { }

        /// <summary>
        /// Both properties stay null when the message-and-inner-exception constructor is used.
        /// </summary>
        public int? ExitCode { get; }
        public string? ErrorOutput { get; }
    }
}
