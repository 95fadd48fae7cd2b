namespace TALMEVIO.CommandLine
{
    /// <summary>
    /// An argument matches no declared option while ErrorOnUnknownArguments is set.
    /// </summary>
    public class UnknownArgumentFound : CommandLineParserException
    {
        public UnknownArgumentFound(string message)
            : base(message)
        {
        }

        public string Arg { get; set; }
    }
}
