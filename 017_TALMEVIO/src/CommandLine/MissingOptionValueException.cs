namespace TALMEVIO.CommandLine
{
    /// <summary>
    /// A value-taking option is the last argument, so no value follows it.
    /// </summary>
    public class MissingOptionValueException : CommandLineParserException
    {
        public MissingOptionValueException(string message)
            : base(message)
        {
        }

        public OptionAttribute Option { get; set; }
    }
}
