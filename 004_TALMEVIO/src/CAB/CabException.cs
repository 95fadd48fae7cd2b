using System;

namespace TALMEVIO.CAB
{
    /// <summary>
    /// Represents an error that occurs within a cabinet file.
    /// </summary>
    public class CabException : Exception
    {
        /// <summary>
        /// Initializes a new instance of the <c>CabException</c> class.
        /// </summary>
        public CabException() { }
        /// <summary>
        /// Initializes a new instance of the <c>CabException</c> class.
        /// </summary>
        /// <param name="message">A message that describes the exception.</param>
        public CabException(string message) : base(message) { }
        /// <summary>
        /// Initializes a new instance of the <c>CabException</c> class.
        /// </summary>
        /// <param name="message">A message that describes the exception.</param>
        /// <param name="innerException">The exception that is the cause of the current exception.</param>
        public CabException(string message, Exception innerException) : base(message, innerException) { }

        /// <summary>
        /// Internal because it takes the native error record; only erfOper from it reaches the
        /// message.
        /// </summary>
        internal CabException(string messagePrefix, UnsafeNativeMethods.ERF erf) : base(FormatMessage(messagePrefix, erf)) { }
        internal CabException(string messagePrefix, UnsafeNativeMethods.ERF erf, Exception innerException) : base(FormatMessage(messagePrefix, erf), innerException) { }

        private static string FormatMessage(string messagePrefix, UnsafeNativeMethods.ERF erf)
        {
            // If erfOper matches no defined CabErrorType member, ToString yields the number
            // itself, so the message still shows the raw code. A null prefix concatenates as
            // empty, giving ": " plus the name.
            return messagePrefix + ": " + ((UnsafeNativeMethods.CabErrorType)erf.erfOper).ToString();
        }
    }
}
