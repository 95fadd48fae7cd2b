using System.Reflection;

namespace TALMEVIO.CommandLine
{
    /// <summary>
    /// The property behind an option cannot take the value, e.g. a collection without a default
    /// constructor or Add method.
    /// </summary>
    public class InvalidPropertyException : CommandLineParserException
    {
        public InvalidPropertyException(string message)
            : base(message)
        {
        }

        public PropertyInfo Property { get; set; }
        public string Arg { get; set; }
    }
}
