using System;

namespace TALMEVIO.CommandLine
{
    /// <summary>
    /// Base of every error the parser raises for a bad command line or a bad option declaration.
    /// </summary>
    public class CommandLineParserException : Exception
    {
        public CommandLineParserException(string message)
            : base(message)
        {
        }

        public CommandLineParserException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
