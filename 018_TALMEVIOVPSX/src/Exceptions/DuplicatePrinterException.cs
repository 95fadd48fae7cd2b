using System;

namespace TALMEVIO.VPSX.Exceptions
{
    /// <summary>
    /// Exception thrown when attempting to create a printer that already exists
    /// </summary>
    public class DuplicatePrinterException : PrinterCreationException
    {
        /// <summary>
        /// Caught by PrinterCreationException handlers, not by PrinterOperationException ones.
        /// </summary>
        public DuplicatePrinterException(string message, Exception innerException = null)
            : base(message, innerException)
        {
        }
    }
}
