using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Text.Json.Serialization;
using TALMEVIO.Gateway.API.Serialization;

namespace TALMEVIO.Gateway.API.Models.PrintServer
{
    /// <summary>
    /// Specifies all supported local delivery format
    /// </summary>
    public static class LocalDeliveryFormat
    {
        /// <summary>
        /// PDF format
        /// </summary>
        public const string Pdf = "pdf";

        /// <summary>
        /// XPS format
        /// </summary>
        public const string Xps = "xps";
    }

    /// <summary>
    /// Local delivery download error code
    /// </summary>
    public static class LocalDeliveryDownloadErrorCode
    {
        /// <summary>
        /// No error occurred
        /// </summary>
        public const string None = "none";

        /// <summary>
        /// Invalid local delivery download request
        /// </summary>
        public const string InvalidRequest = "invalidRequest";

        /// <summary>
        /// Invalid conversion requested
        /// </summary>
        public const string InvalidConversionRequested = "invalidConversionRequested";

        /// <summary>
        /// No job found
        /// </summary>
        public const string JobNotFound = "jobNotFound";

        /// <summary>
        /// No printer found
        /// </summary>
        public const string PrinterNotFound = "printerNotFound";

        /// <summary>
        /// Failed to perform local deliery download
        /// </summary>
        public const string ServerError = "serverError";

        /// <summary>
        /// User not authorized for job
        /// </summary>
        public const string UserNotAuthorizedForJob = "userNotAuthorized";

        /// <summary>
        /// Printer not authorized for local delivery download
        /// </summary>
        public const string PrinterNotAuthorizedForLocalDelivery = "printerNotAuthorized";

        /// <summary>
        /// Already downloaded by another user from the printer
        /// </summary>
        public const string AlreadyDownloadedByAnotherUser = "alreadyDownloaded";

        /// <summary>
        /// Conversion error
        /// </summary>
        public const string ConversionError = "conversionError";

        /// <summary>
        /// Data type not supported
        /// </summary>
        public const string DataTypeNotSupported = "dataTypeNotSupported";

        /// <summary>
        /// Conversion in progress
        /// </summary>
        public const string ConversionInProgress = "conversionInProgres";

        /// <summary>
        /// Unknown error
        /// </summary>
        public const string UnknownError = "unknownError";

        /// <summary>
        /// NotLicensed
        /// </summary>
        public const string NotLicensed = "notLicensed";

        /// <summary>
        /// NoMoreLicensesAvailable
        /// </summary>
        public const string NoMoreLicensesAvailable = "noMoreLicenses";

        /// <summary>
        /// NoMoreDevicesAvailable
        /// </summary>
        public const string NoMoreDevicesAvailable = "noMoreDevices";

        /// <summary>
        /// CommunicationError
        /// </summary>
        public const string CommunicationError = "communicationError";
    }
}
