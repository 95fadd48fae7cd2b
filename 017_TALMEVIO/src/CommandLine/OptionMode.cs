namespace TALMEVIO.CommandLine
{
    /// <summary>
    /// Prefix style for option names on the command line.
    /// </summary>
    public enum OptionMode
    {
        ForwardSlashes,
        SingleDashes,
        SingleDashShortDoubleDashLong, // Single dash characters for short option names and long option names are prefixed with double dashes.
    }
}
