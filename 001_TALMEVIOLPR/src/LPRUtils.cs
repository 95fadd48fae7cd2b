using System;

namespace TALMEVIO.LPR
{
    /// <summary>
    /// Miscellaneous static helper methods.
    /// </summary>
    public static class LPRUtils
    {
        /// <summary>
        /// Splits a string of operands into a array of strings
        /// </summary>
        /// <param name="operands_"></param>
        /// <returns></returns>
        public static string[] SplitOperands(string operands_)
        {
            // Empty or null input gives one empty string rather than an empty array, so indexing
            // [0] still works.
            if (string.IsNullOrEmpty(operands_))
            {
                return new[] { string.Empty };
            }

            // Not sure about other whitespace characters, but put a few more
            return operands_.Split(
                new [] { ' ', '\t', '\v', '\f' },
                StringSplitOptions.RemoveEmptyEntries);
        }

        /// <summary>
        /// Splits a string of operands into a array of strings
        /// </summary>
        /// <param name="operands_">The string to split</param>
        /// <param name="count_">The maximum number of sub-strings to return.</param>
        /// <returns>The split string - One entry if string was null or empty</returns>
        public static string[] SplitOperands(string operands_, int count_)
        {
            // As with the other overload, empty input gives a single empty entry.
            if (string.IsNullOrEmpty(operands_))
            {
                return new[] { string.Empty };
            }

            // Not sure about other whitespace characters, but put a few more...
            return operands_.Split(
                new[] { ' ', '\t', '\v', '\f' },
                count_,
                StringSplitOptions.RemoveEmptyEntries);
        }
    }
}
