/*
 * Splits one command-line string into separate arguments, keeping whitespace inside double quotes
 * as part of an argument. Results are produced lazily through yield, so nothing is parsed until
 * the caller enumerates. For example, the input a "b c" "" yields a, b c and an empty string.
 */
using System;
using System.Collections.Generic;

namespace TALMEVIO.CommandLine
{
	public class CommandLineUtils
	{
		public static IEnumerable<string> SplitCommandLine(string args)
		{
			if (string.IsNullOrWhiteSpace(args))
			{
				// Null, empty or whitespace-only input yields no arguments at all.
				yield break;
			}

			var sb = new System.Text.StringBuilder();
			var inQuotes = false;
			var currentArgContainsQuotes = false;

			for (var i = 0; i < args.Length; i++)
			{
				var currChar = args[i];
				var nextChar = i + 1 < args.Length ? args[i + 1] : '\0';

				switch (currChar)
				{
					// Inside quotes, a doubled quote stands for one literal quote, and both
					// characters are consumed.
					case '"' when inQuotes && nextChar == '"':
						// Handle escaped quote
						sb.Append('"');
						i++;
						break;

					case '"':
						inQuotes = !inQuotes;
						// Marking the argument as quoted lets a bare "" still produce an empty
						// argument at the next whitespace or at the end.
						currentArgContainsQuotes = true;
						break;

					// A backslash before a quote yields a literal quote without toggling the
					// quoted state, whether inside quotes or not.
					case '\\' when nextChar == '"':
						sb.Append('"');
						i++;
						break;

					case '\\':
						sb.Append('\\');
						break;

					default:
						if (char.IsWhiteSpace(currChar))
						{
							if (inQuotes)
							{
								sb.Append(currChar);
							}
							else if (sb.Length > 0 || currentArgContainsQuotes)
							{
								// End of a command line argument
								var arg = sb.ToString().Trim();
								sb.Clear();
								currentArgContainsQuotes = false;
								yield return arg;
							}
						}
						else
						{
							sb.Append(currChar);
						}
						break;
				}
			}

			// Return any remaining string in the StringBuilder
			if (sb.Length > 0 || currentArgContainsQuotes)
			{
				// Trim also strips edge whitespace that came from inside quotes, so " x " gives x.
				yield return sb.ToString().Trim();
			}
		}
	}
}
