namespace TALMEVIO.CommandLine
{
    /// <summary>
    /// A Required option was not given and no help option was requested.
    /// </summary>
    public class MissingOptionException : CommandLineParserException
    {
        public MissingOptionException(string message)
            : base(message)
        {
        }

        public OptionAttribute Option { get; set; }
    }
}
