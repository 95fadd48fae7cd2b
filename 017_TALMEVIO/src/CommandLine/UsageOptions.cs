/*
 * Holds the text and formatting choices Parser uses for its help output. ArgBeginChar and
 * ArgValueSeparatorChar start null and are filled in from the parser's Mode when usage is first
 * produced.
 */
using System;
using System.Reflection;
using System.IO;
using TALMEVIO.Extensions;

namespace TALMEVIO.CommandLine
{
    public class UsageOptions
    {
        public string ExeName { get; private set; }
        public string Version { get; private set; }
        public string UsageExample { get; private set; }

        public bool IncludeShortcuts { get; set; }
        public bool IncludeLongNames { get; set; }
        public bool SingleLineArgNames { get; set; }
        public string AdditionalInfo { get; set; }

        public char? ArgBeginChar { get; set; }
        public char? ArgValueSeparatorChar { get; set; }

        public UsageOptions(string exeName_, string version_, string usageExample_)
        {
            ExeName = exeName_;
            Version = version_;
            UsageExample = usageExample_;

            IncludeShortcuts = false;
            IncludeLongNames = false;

            AdditionalInfo = string.Empty;
        }

		/// <summary>
		/// Takes the file name of the assembly's location as the program name and passes it to
		/// usageExampleFunc. So name =&gt; name + " -in file" yields an example that names the real
		/// executable.
		/// </summary>
		public static UsageOptions GetUsageOptions(Assembly assembly, Func<string, string> usageExampleFunc)
		{
			var exeName = Path.GetFileName(assembly.Location);

			return new UsageOptions(exeName, assembly.GetInformationalVersion(), usageExampleFunc(exeName));
		}
    }
}
