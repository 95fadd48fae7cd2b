namespace TALMEVIO.PersonalPrint.Service.Models.PrinterManagement
{
    /// <summary>
    /// Error reported when adding a printer; None means no error occurred.
    /// </summary>
    public enum PrinterAddErrorType
    {

        /// <summary>
        /// None must stay first so the default value means no error.
        /// </summary>
        None,
        /// <summary>
        /// An Unknown error has occurred.
        /// </summary>
        Unknown,

        //            'no driver is defined for PPM deliveryMethod
        NoDriverDefined,
        //                'not supported printer for PPM delivery method
        InvalidVpsxOrNoMatchingDriver,
        //                'invalid printer URL requested
        InvalidPrinterUrlOrIEZone,
        //                'unable to get printer info
        PrinterNotFound,
        //                ' no backend service running
        ServiceNotAvailable,
        //                ' An error occurred when processing the request.
        InvalidArguments,
        //                'An error occurred when processing the request.
        SystemApiError,
        //           'An error occurred waiting for driver requested.',
        RequestMonitoringTimedOut,
        //                'An error occurred when processing the request.
        RequestFailed,

        /// <summary>
        /// Distinct from the request failures above.
        /// </summary>
        CommandNotFound,
        //                'User not authorized or rights not set on PPM
        AccessDenied,
        //                'User not authorized to add printer in the host
        UpdatesNotAllowed,

        /// <summary>
        /// Raised when the printer exists but is not licensed for use.
        /// </summary>
        PrinterNotLicensed,
        /// <summary>
        /// No error was specified; same value as None.
        /// </summary>
        NotSpecified = None
    }
}
