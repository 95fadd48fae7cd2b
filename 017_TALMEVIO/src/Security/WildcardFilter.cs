using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;

namespace TALMEVIO.Security
{
    /// <summary>
    /// Provides a simple whitelist/blacklist filter using wildcards to allow or deny values matching patterns
    /// </summary>
    public class WildcardFilter
    {
        public WildcardFilter(string whitelist = null, string blacklist = null)
        {
            Whitelist = whitelist;
            Blacklist = blacklist;
        }

        /// <summary>
        /// When true, additional whitespace at the start and end of the line are removed
        /// </summary>
        /// <remarks>True by default</remarks>
        public bool TrimLines { get; set; } = true;

        /// <summary>
        /// When true, case-insensitive searching is performed
        /// </summary>
        /// <remarks>True by default</remarks>
        public bool IgnoreCase { get; set; } = true;

        /// <summary>
        /// The path to the whitelist file
        /// </summary>
        public string Whitelist { get; }

        /// <summary>
        /// The path to the blacklist file
        /// </summary>
        public string Blacklist { get; }

        /// <summary>
        /// True if the whitelist file exists
        /// </summary>
        public bool WhitelistExists => !string.IsNullOrEmpty(Whitelist) && File.Exists(Whitelist);

        /// <summary>
        /// True if the blacklist file exists
        /// </summary>
        public bool BlacklistExists => !string.IsNullOrEmpty(Blacklist) && File.Exists(Blacklist);
        
        /// <summary>
        /// Returns a value indicating whether or not the string value provided is considered acceptable against the filter list entries
        /// </summary>
        /// <param name="value">The value to check</param>
        /// <param name="logFunc">The logging method to send message about the decision-making process to</param>
        /// <returns></returns>
        public async Task<bool> IsAcceptable(string value, Action<string> logFunc = null)
        {
            // The blacklist wins: a value on both lists is rejected. When a whitelist exists,
            // anything not on it is rejected even if the blacklist does not match.
            bool hasBlacklist = BlacklistExists;
            if (hasBlacklist)
            {
                if (await DoesFileContainMatch(Blacklist, value))
                {
                    logFunc?.Invoke($"'{value}' matches a blacklist entry - Value not accepted");
                    return false;
                }
            }

            if (WhitelistExists)
            {
                if (await DoesFileContainMatch(Whitelist, value))
                {
                    logFunc?.Invoke($"'{value}' matches a whitelist entry - Value accepted");
                    return true;
                }
                else
                {
                    logFunc?.Invoke($"'{value}' does not match any whitelist entry - Value not accepted");
                    return false;
                }
            }
            else if (!BlacklistExists)
            {
                logFunc?.Invoke($"No blacklist or whitelist defined - All values accepted");
                return true;
            }
            else
            {
                logFunc?.Invoke($"'{value}' does not match any blacklist entry - Value accepted");
                return true;
            }
        }

        /// <summary>
        /// Checks to see if any lines contained within a text file match a given value
        /// </summary>
        /// <param name="filepath">The path to the file to check</param>
        /// <param name="value">The value to test</param>
        /// <returns></returns>
        public async Task<bool> DoesFileContainMatch(string filepath, string value)
        {
            // FileShare.ReadWrite lets the list be read while another process has it open for
            // writing; the file is read again on every call.
            using (var fs = new FileStream(filepath, FileMode.Open, FileAccess.Read, FileShare.ReadWrite, 4096, true))
            {
                using (var reader = new StreamReader(fs))
                {
                    string line = null;
                    while ((line = await reader.ReadLineAsync()) != null)
                    {
                        if (IsMatch(line, value))
                            return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Returns a value indicating whether or not a test value matches an entry provided 
        /// </summary>
        /// <remarks> See <see cref="TrimLines"/> and <see cref="IgnoreCase"/> for additional settings that affect the operation of this method</remarks>
        /// <param name="line">The matching string containing wildcards</param>
        /// <param name="value">The value to test</param>
        /// <returns></returns>
        public bool IsMatch(string line, string value)
        {
            // Blank lines never match, so empty lines in a list are harmless.
            if (string.IsNullOrEmpty(line))
                return false;

            if (TrimLines)
                line = line.Trim();

            var wildcardCount = line.Count(c => c == '*');
            var singlecharcount = line.Count(c => c == '?');
            var comparison = IgnoreCase ? StringComparison.OrdinalIgnoreCase : StringComparison.Ordinal;
            // Plain patterns and single leading or trailing '*' patterns use string comparison;
            // only the other shapes build a regex.
            if (wildcardCount == 0 && singlecharcount == 0)
            {
                // The untrimmed value is compared, so TrimLines affects only the pattern.
                return value.Equals(line, comparison);
            }
            else if (wildcardCount == 1 && singlecharcount == 0 && line[0] == '*')
            {
                return value.EndsWith(line.Substring(1), comparison);
            }
            else if (wildcardCount == 1 && singlecharcount == 0 && line[line.Length - 1] == '*')
            {
                return value.StartsWith(line.Substring(0, line.Length - 1), comparison);
            }

            var regex = WildcardToRegex(line);
            return regex.IsMatch(value);

        }

        /// <summary>
        /// Converts a wildcard pattern into a RegEx expression, case-insensitive when <see cref="IgnoreCase"/> is set
        /// </summary>
        /// <param name="pattern">The wildcard pattern to parse</param>
        /// <returns></returns>
        public Regex WildcardToRegex(string pattern)
        {
            RegexOptions options = RegexOptions.None;
            if (IgnoreCase)
                options |= RegexOptions.IgnoreCase;
            // The pattern is escaped first so only '*' and '?' act as wildcards, and it is
            // anchored so the whole value must match.
            return new Regex("^" + Regex.Escape(pattern).
            Replace(@"\*", ".*").
            Replace(@"\?", ".")
            + "$", options);
        }
    }
}
