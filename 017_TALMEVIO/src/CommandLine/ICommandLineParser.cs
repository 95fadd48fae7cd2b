/*
 * Turns argument arrays into an untyped result object and builds or prints usage text.
 */
namespace TALMEVIO.CommandLine
{
    public interface ICommandLineParser
    {
        object ParseArgs(string[] args_);
        void PrintUsage(UsageOptions opts_);
        string GetUsage(UsageOptions opts_);
    }
}
