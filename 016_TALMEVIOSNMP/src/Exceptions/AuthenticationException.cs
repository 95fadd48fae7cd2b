/*
 * Exception type carrying a plain message or one formatted from a pattern and arguments.
 */
using System;
using System.Globalization;

namespace TALMEVIO.SNMP.Exceptions
{
    public class AuthenticationException : Exception
    {
        public AuthenticationException(string msg_) : base(msg_) { }
        /// <summary>
        /// Invariant culture keeps formatted numbers the same whatever the machine's locale.
        /// </summary>
        public AuthenticationException(string msg_, params object[] formatArgs_) : base(string.Format(CultureInfo.InvariantCulture, msg_, formatArgs_)) { }
    }
}
