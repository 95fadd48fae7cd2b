/*
 * Carries the outcome of a job submission: a success flag and messages fixed at construction, plus
 * settable flags for gateway errors, a retry endpoint, quiet logging and stopping automatic
 * retries.
 */
namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Print;

public class JobSubmitResult
{
    public bool Successful { get; }

    public bool IsGatewayError { get; set; }
    public string? Message { get; }
    public string? ExtendedMessage { get; }
    
    // An endpoint to use for retries
    public string? JobURI { get; set; }

    // Quiet logging indicator
    public bool RetryPending { get; set; }

    // Stop retries indicator
    public bool DisableAutoRetry { get; set; }

    /// <summary>
    /// Of the constructor values, only IsGatewayError can be changed later.
    /// </summary>
    public JobSubmitResult(bool successful, string? message = null, string? extendedMessage = null, bool isGatewayError = false) 
    {
        Successful = successful;
        Message = message;
        ExtendedMessage = extendedMessage;
        IsGatewayError = isGatewayError;
    }
}
