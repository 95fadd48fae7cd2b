namespace TALMEVIO.PersonalPrint.Service.Models.PrinterManagement
{
    /// <summary>
    /// A printer installation failed for the reason in <see cref="ErrorType"/>.
    /// </summary>
    public class PrinterAddException : Exception
    {
        public PrinterAddException(PrinterAddErrorType errorType, string message) : base(message)
        {
            ErrorType = errorType;
        }

        public PrinterAddException(PrinterAddErrorType errorType, string message, Exception innerException) : base(message, innerException)
        {
            ErrorType = errorType;
        }

        public PrinterAddErrorType ErrorType { get; }
    }
}
