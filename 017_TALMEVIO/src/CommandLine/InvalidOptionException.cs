namespace TALMEVIO.CommandLine
{
    /// <summary>
    /// An OptionAttribute is declared wrongly, e.g. without a ShortName or twice with one name.
    /// </summary>
    public class InvalidOptionException : CommandLineParserException
    {
        public InvalidOptionException(string message)
            : base(message)
        {
        }

        public OptionAttribute Option { get; set; }
    }
}
