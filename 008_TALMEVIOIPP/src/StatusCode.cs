/*
 * Response status codes, held as a 16-bit short. The high byte gives the class: 0x00 for success,
 * 0x04 for client errors, 0x05 for server errors and 0x08 for vendor-specific errors. The low byte
 * numbers the codes within each class.
 */
namespace TALMEVIO.IPP
{
    public enum StatusCode : short
    {
        // Success Status Codes
        Ok = 0x0000,
        /// <summary>
        /// Success codes below 0x0100 still mean the request was carried out, with some attributes
        /// ignored, substituted or in conflict.
        /// </summary>
        SuccessOkIgnoredOrSubstitutedAttrs = 0x0001,
        SuccessOkConflictingAttrs = 0x0002,

        // Client Error Status Codes
        ClientErrorBadRequest = 0x0400,
        /// <summary>
        /// Client errors count up from 0x0400 without gaps to 0x0412.
        /// </summary>
        ClientErrorForbidden = 0x0401,
        ClientErrorNotAuthenticated = 0x0402,
        ClientErrorNotAuthorized = 0x0403,
        ClientErrorNotPossible = 0x0404,
        ClientErrorTimeout = 0x0405,
        ClientErrorNotFound = 0x0406,
        ClientErrorGone = 0x0407,
        ClientErrorRequestEntityTooLarge = 0x0408,
        ClientErrorRequestValueTooLarge = 0x0409,
        ClientErrorDocFormatNotSupported = 0x040A,
        ClientErrorAttrsOrValuesNotSupported = 0x040B,
        ClientErrorUriSchemeNotSupported = 0x040C,
        ClientErrorCharsetNotSupported = 0x040D,
        ClientErrorConflictingAttrs = 0x040E,
        ClientErrorCompressionNotSupported = 0x040F,
        ClientErrorCompressionError = 0x0410,
        ClientErrorDocFormatError = 0x0411,
        ClientErrorDocAccessError = 0x0412,

        // Service Error Status Codes
        ServerErrorInternalError = 0x0500,
        /// <summary>
        /// Server errors count up from 0x0500 without gaps to 0x0509.
        /// </summary>
        ServerErrorOperationNotSupported = 0x0501,
        ServerErrorServiceUnavailable = 0x0502,
        ServerErrorVersionNotSupported = 0x0503,
        ServerErrorDeviceError = 0x0504,
        ServerErrorTemporaryError = 0x0505,
        ServerErrorNotAcceptingJobs = 0x0506,
        ServerErrorBusy = 0x0507,
        ServerErrorJobCanceled = 0x0508,
        ServerErrorMultipleJobsNotSupported = 0x0509,

        // Vendor custom error status codes
        TALMEVIOErrorNoJobsFound = 0x0800,
        /// <summary>
        /// Vendor errors count up from 0x0800 without gaps to 0x0807.
        /// </summary>
        TALMEVIOErrorPrinterOffline = 0x0801,
        TALMEVIOErrorPrinterStopped = 0x0802,
        TALMEVIOErrorPrinterBusy = 0x0803,
        TALMEVIOErrorWorkstationUnavailable = 0x0804,
        TALMEVIOErrorReadOnlyMode = 0x0805,
        TALMEVIOErrorLicenseError = 0x0806,
        TALMEVIOErrorNotInitialized = 0x0807,

        /// <summary>
        /// 0x0FFF lies above every class used here, so Unknown cannot clash with a defined code.
        /// </summary>
        Unknown = 0x0FFF      
    }
}
