using System;

namespace TALMEVIO.VPSX.Exceptions
{
    /// <summary>
    /// Base exception class for VPSX-related errors
    /// </summary>
    public class VPSXException : Exception
    {
        /// <summary>
        /// Every exception here derives from this class, so catching it covers all of them.
        /// </summary>
        public VPSXException(string message, Exception innerException = null)
            : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// Exception thrown when query operations fail
    /// </summary>
    public class QueryOperationException : VPSXException
    {
        public QueryOperationException(string message, Exception innerException = null)
            : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// Exception thrown when printer operations fail
    /// </summary>
    public class PrinterOperationException : VPSXException
    {
        public PrinterOperationException(string message, Exception innerException = null)
            : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// Exception thrown when operations are attempted without proper session
    /// </summary>
    public class SessionException : VPSXException
    {
        public SessionException(string message, Exception innerException = null)
            : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// Exception thrown when printer creation fails
    /// </summary>
    public class PrinterCreationException : VPSXException
    {
        /// <summary>
        /// Sits beside PrinterOperationException, not under it, so a handler for printer operation
        /// failures misses creation failures.
        /// </summary>
        public PrinterCreationException(string message, Exception innerException = null)
            : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// Exception thrown when printer is not properly defined
    /// </summary>
    public class PrinterNotDefinedException : PrinterOperationException
    {
        /// <summary>
        /// Derives from PrinterOperationException, so handlers for operation failures also receive
        /// it.
        /// </summary>
        public PrinterNotDefinedException(string message, Exception innerException = null)
            : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// Exception thrown when logon operation fails
    /// </summary>
    public class LogonException : SessionException
    {
        /// <summary>
        /// innerException defaults to null, which is accepted and forwarded to the base.
        /// </summary>
        public LogonException(string message, Exception innerException = null)
            : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// Exception thrown when logoff operation fails
    /// </summary>
    public class LogoffException : SessionException
    {
        public LogoffException(string message, Exception innerException = null)
            : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// Exception thrown when session is invalid or not found
    /// </summary>
    public class InvalidSessionException : SessionException
    {
        public InvalidSessionException(string message, Exception innerException = null)
            : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// Exception thrown when operation requires logon
    /// </summary>
    public class NotLoggedOnException : SessionException
    {
        /// <summary>
        /// Separate overload rather than an optional parameter; it forwards null as the inner
        /// exception.
        /// </summary>
        public NotLoggedOnException(string message)
            : base(message, null)
        {
        }

        public NotLoggedOnException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// Exception thrown when product logon is expired
    /// </summary>
    public class ProductLogonExpiredException : LogonException
    {
        /// <summary>
        /// The inner exception is always null, so no cause can be attached; handlers for
        /// LogonException or SessionException also catch this.
        /// </summary>
        public ProductLogonExpiredException(string message)
            : base(message, null)
        {
        }
    }

    /// <summary>
    /// Exception thrown when product logon ID is invalid
    /// </summary>
    public class ProductLogonInvalidIdException : LogonException
    {
        /// <summary>
        /// As with the expired case, the inner exception is always null.
        /// </summary>
        public ProductLogonInvalidIdException(string message)
            : base(message, null)
        {
        }
    }
}
