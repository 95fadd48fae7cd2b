/*
 * Failure reasons for submitting a direct secure release job; InvalidJob is the zero default.
 */
namespace TALMEVIO.PersonalPrint.Service.Models.Print.DSR
{
    public enum SubmitDirectSecureReleaseError
    {
        InvalidJob,
        FailedToStoreSpoolFile,
        FailedToSubmitTicket,
        FailedToEstablishListener
    }
}
