/*
 * Marks a property as a command-line option for Parser and carries its names, help text and
 * parsing flags. OptionMode picks the argument prefix style.
 */
using System;

namespace TALMEVIO.CommandLine
{
    public enum OptionMode { ForwardSlashes, SingleDashes, SingleDashShortDoubleDashLong };

    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
    public class OptionAttribute : Attribute
    {
        public string ShortName { get; private set; }
        public string LongName { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// When set, a flag that is present stores false instead of true.
        /// </summary>
        public bool InvertedFlag { get; set; }
        public bool Required { get; set; }
        public string UsageValueType { get; set; }
        public bool IsHelp { get; set; }

        /// <summary>
        /// ShortName is the only required value and cannot be changed after construction.
        /// </summary>
        public OptionAttribute(string shortName)
        {
            ShortName = shortName;
            LongName = string.Empty;
            Description = string.Empty;
            InvertedFlag = false;
            Required = false;
        }
    }
}
