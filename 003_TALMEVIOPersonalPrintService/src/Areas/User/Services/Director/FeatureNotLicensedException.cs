/*
 * Exception raised by preference operations that need the Personal Print Director.
 */
namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Director;

public class FeatureNotLicensedException : Exception
{
    public FeatureNotLicensedException(string message) : base(message)
    { }

    public FeatureNotLicensedException(string message, Exception innerException) : base(message, innerException)
    { }
}
