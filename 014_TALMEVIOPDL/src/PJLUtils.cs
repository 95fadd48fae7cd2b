using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TALMEVIO.Logging;

namespace TALMEVIO.PDL
{
    /// <summary>
    /// Common utility methods for working with Printer Job Language (PJL) content and files.
    /// </summary>
    /// <remarks>These methods are useful for cases where another PDLType is wrapped in a PJL header.
    /// PJL content is decoded as HP Roman-8 unless it requests another codeset.</remarks>
    public static class PJLUtils
    {
        /// <summary>
        /// Given PJL content, decode it, using the codeset requested by a PJL header variable if there is one.
        /// If PJL has a STRINGCODESET requested, this method makes explicit use of that encoding
        /// for the content. If PJL isn't present or no STRINGCODESET variable is present, this method
        /// decodes the content using the default HP Roman-8 encoding.
        /// </summary>
        /// <param name="buffer">Buffer to decode</param>
        /// <returns>Decoded buffer</returns>
        public static string DecodePJL(byte[] buffer)
        {
            // Null and empty input both give an empty string without any decoding.
            if (buffer == null || buffer.Length == 0)
                return string.Empty;

            // All languages start out using HP Roman-8, so decode it first
            string pjl = new HPRoman8().GetString(buffer);

            // See if there's a STRINGCODESET variable in there
            string codeset = FindVariableInPJL(@"STRINGCODESET", pjl);

            // Given that, now reset the return content if it's not HP Roman-8
            if (!string.IsNullOrEmpty(codeset) && (!"HPROMAN8".Equals(codeset)))
            {
                // Codeset names such as "UTF8" get a hyphen so the encoding lookup recognises
                // them, for example "UTF16" becomes "UTF-16". Names already starting "UTF-" are
                // left alone. The check for "HPROMAN8" above is exact and case-sensitive.
                if (codeset.StartsWith(@"UTF") && (!codeset.StartsWith(@"UTF-")))
                    codeset = @"UTF-" + codeset.Substring(3, (codeset.Length - 3));

                // The STRINGCODESET variable is found in the HP Roman-8 decode, so its line must
                // read correctly in that encoding before the whole buffer is decoded again.
                try
                {
                    pjl = Encoding.GetEncoding(codeset).GetString(buffer);
                }
                catch (Exception e)
                {
                    // If the encoding lookup or decode throws, pjl still holds the HP Roman-8 text
                    // from above, so the method always returns text.
                    ILogger log = Log.GetLogger(typeof(PJLUtils).FullName);
                    log.Error($@"Error retrieving Encoding for codeset '{codeset}': {e.Message}");
                    log.Warn(@"The default HP Roman-8 encoding will be used instead.");
                }
            }

            return pjl;
        }

        /// <summary>
        /// Given PJL content, return the non-empty lines inside.
        /// </summary>
        /// <param name="pjl">PJL to enumerate</param>
        /// <returns>Enumerable of lines</returns>
        public static IEnumerable<string> GetLinesFromPJL(string pjl)
        {
            if (string.IsNullOrEmpty(pjl))
                return new List<string>();

            // Splits on CRLF and LF only, so a lone CR stays inside its line. Blank lines never
            // reach callers.
            return pjl.Split(["\r\n", "\n", ], StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// Given PJL content, return an enumerable of tuple variable pairs.
        /// </summary>
        /// <param name="pjl">PJL content to enumerate</param>
        /// <returns>Enumerable of variable name and value pairs</returns>
        public static IEnumerable<Tuple<string, string>> EnumVariablesInPJL(string pjl)
        {
            var lines = GetLinesFromPJL(pjl);

            // Now go through lines, looking for "@PJL SET" to get the variables
            foreach (var line in lines)
            {
                // The prefix match is case-sensitive and needs exactly one space after SET. Other
                // PJL commands are ignored.
                if (line.StartsWith(@"@PJL SET "))
                {
                    // Only the first '=' separates name from value, so "@PJL SET JOBNAME = a=b"
                    // yields ("JOBNAME", "a=b"). Lines with no '=' are skipped.
                    string[] parts = line.Substring(@"@PJL SET ".Length).Split('=', 2);
                    if (parts.Length == 2)
                        yield return Tuple.Create(parts[0].Trim(), parts[1].Trim());
                }
            }
        }

        /// <summary>
        /// Given PJL content, return a dictionary of found PJL SET variables
        /// </summary>
        /// <param name="pjl">PJL content</param>
        /// <returns>Empty or populated dictionary of PJL variables</returns>
        public static Dictionary<string, string> GetVariablesFromPJL(string pjl)
        {
            // Keys are case-sensitive. A variable set more than once keeps its last value, unlike
            // FindVariableInPJL(string, string), which returns the first.
            Dictionary<string, string> variables = new();
            foreach (var var in EnumVariablesInPJL(pjl))
                variables[var.Item1] = var.Item2;

            return variables;
        }

        /// <summary>
        /// Find the first variable from the enumerable and return its value from the PJL dictionary.
        /// </summary>
        /// <param name="possibleVariables">PJL variables to look for and return a value</param>
        /// <param name="variables">Variable dictionary</param>
        /// <returns>Value or null</returns>
        public static string FindVariableInPJL(IEnumerable<string> possibleVariables, Dictionary<string, string> variables)
        {
            // The order of possibleVariables is the priority order: the first name present wins.
            // The result is null when either argument is null or nothing matches.
            ILogger log = Log.GetLogger(typeof(PJLUtils).FullName);

            string value = null;
            if (possibleVariables != null && variables != null)
            {
                foreach (string var in possibleVariables)
                {
                    // TryGetValue leaves value null on a miss, so value is null after the loop
                    // unless a name matched.
                    if (variables.TryGetValue(var, out value))
                    {
                        log.Trace($@"Found {var} in PJL header: {value}");
                        break;
                    }
                }
            }

            return value;
        }

        /// <summary>
        /// Find the first variable from the enumerable and return its value from the PJL dictionary.
        /// </summary>
        /// <param name="possibleVariables">PJL variables to look for and return a value</param>
        /// <param name="pjl">PJL to look for variables in</param>
        /// <returns>Value or null</returns>
        public static string FindVariableInPJL(IEnumerable<string> possibleVariables, string pjl)
        {
            var variables = GetVariablesFromPJL(pjl);
            return FindVariableInPJL(possibleVariables, variables);
        }

        /// <summary>
        /// Given PJL content, look for the first of the requested variable.
        /// </summary>
        /// <param name="variable">Variable to look for</param>
        /// <param name="pjl">PJL content</param>
        /// <returns>String value of the variable or null</returns>
        public static string FindVariableInPJL(string variable, string pjl)
        {
            // The first SET of this name wins, unlike the dictionary-based overloads, which see
            // the last one.
            var foundVar = EnumVariablesInPJL(pjl).FirstOrDefault((v) => v.Item1 == variable);
            return foundVar?.Item2;
        }

        /// <summary>
        /// Convert @PJL ENTER LANGUAGE= commands into a PDL type.
        /// </summary>
        /// <param name="pjl">PJL content</param>
        /// <returns>PDLType for the PDL in the ENTER LANGUAGE command</returns>
        public static PDLType GetTypeFromEnterLanguage(string pjl)
        {
            // Only the last ENTER LANGUAGE command in the content decides the type.
            int pos = pjl.LastIndexOf(@"@PJL ENTER LANGUAGE");
            if (pos != -1)
            {
                int val = pjl.IndexOf('=', pos);
                if (val != -1)
                {
                    // Everything from '=' to the end of the string is compared. The command must
                    // therefore be the final text in pjl, or no case matches and Unknown is
                    // returned.
                    switch (pjl.Substring(val + 1).Trim().ToUpperInvariant())
                    {
                        case @"PCL":
                            return PDLType.PCL;
                        case @"PCLXL":
                        case @"XL2HB":
                            return PDLType.PCL6;
                        case @"PS":
                        case @"POSTSCRIPT":
                            return PDLType.PS;
                        case @"PDF":
                            return PDLType.PDF;
                        case @"HPGL":
                            return PDLType.HPGL;
                        case @"HBPL":
                        case @"ZJS":
                        case @"QPDL":
                        case @"LAVAFLOW":
                        case @"HIPERC":
                            // These languages have no dedicated PDLType and are all reported as
                            // Binary.
                            return PDLType.Binary;
                    }
                }
            }

            return PDLType.Unknown;
        }

        /// <summary>
        /// Given PJL content, determine if it includes XPIF content.
        /// </summary>
        /// <param name="pjl">PJL header to check</param>
        /// <returns>true if PJL contains XPIF</returns>
        public static bool IsXPIF(string pjl)
        {
            // The marker must appear exactly as written, including case and the single space.
            return !string.IsNullOrEmpty(pjl) && pjl.Contains(@"XCPT <xpif", StringComparison.InvariantCulture);
        }

        /// <summary>
        /// Given XPIF PJL content, extract the text from the XML elements.
        /// </summary>
        /// <param name="pjl">XPIF PJL to search</param>
        /// <param name="elementName">Element name to get</param>
        /// <returns>Element text or null</returns>
        public static string ExtractXPIFElementText(string pjl, string elementName)
        {
            // Find the open element start
            int pos = pjl.IndexOf(@"<" + elementName);
            // The first occurrence of '<' plus the name is taken as the opening tag, whatever
            // characters follow the name.
            if (pos == -1)
                return null;

            // Find the end of the opening element then find the next '<' delimiter
            int pos2 = pjl.IndexOf('>', pos);
            if (pos2 == -1)
                return null;

            // The text runs from just after the tag's '>' up to the next '<'. For
            // "<copies>2</copies>" this gives "2". If a child element comes first, only the text
            // before it is returned.
            int pos3 = pos2 + 1;
            int pos4 = pjl.IndexOf('<', pos3);
            if (pos4 == -1)
                return null;

            // If pos3 == pos 4, return an empty string
            if (pos3 == pos4)
                return String.Empty;

            return pjl.Substring(pos3, pos4 - pos3);
        }
    }
}
