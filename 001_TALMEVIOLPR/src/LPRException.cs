/*
 * Exception type for LPR failures, optionally wrapping an underlying cause.
 */
using System;

namespace TALMEVIO.LPR
{
    public class LPRException : Exception
    {
        public LPRException(string message_) : base(message_) { }

        /// <summary>
        /// Passes ex_ on as InnerException, keeping its original stack trace.
        /// </summary>
        public LPRException(string message_, Exception ex_) : base(message_, ex_) { }
    }
}
