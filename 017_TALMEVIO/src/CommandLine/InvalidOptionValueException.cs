using System;
using System.Reflection;

namespace TALMEVIO.CommandLine
{
    /// <summary>
    /// The value given for an option cannot be converted to the property's type; the conversion
    /// error is the inner exception.
    /// </summary>
    public class InvalidOptionValueException : CommandLineParserException
    {
        public InvalidOptionValueException(string message, Exception innerException)
            : base(message, innerException)
        {
        }

        public PropertyInfo Property { get; set; }
        public string Arg { get; set; }
        public string Value { get; set; }
        public Type TargetType { get; set; }
    }
}
