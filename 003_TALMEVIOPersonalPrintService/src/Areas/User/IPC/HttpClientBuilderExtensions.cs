/*
 * Extensions that install server-certificate validation callbacks on an HTTP client handler being
 * built, one for the system service and one for the user service. Each returns the builder so
 * calls can be chained, and each sets the handler's callback only when the builder runs its
 * configure step.
 */
using TALMEVIO.PersonalPrint.Service.Areas.User.Authentication;
using TALMEVIO.PersonalPrint.Service.Areas.User.Cryptography;
using TALMEVIO.PersonalPrint.Service.Http;
using Microsoft.Extensions.Configuration;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.IPC;

public static class HttpClientBuilderExtensions
{
    /// <summary>
    /// The system variant builds its validator from configuration.
    /// </summary>
    public static IHttpClientHandlerBuilder WithSystemServiceCertificateTrust(this IHttpClientHandlerBuilder builder, IConfiguration configuration)
    {
        return builder.ConfigureHandler(handler =>
        {
            handler.ServerCertificateCustomValidationCallback = SystemServiceCertificateValidationHelper.BuildCustomServiceCertificateValidation(configuration);
        });
    }

    /// <summary>
    /// The user variant needs no configuration input.
    /// </summary>
    public static IHttpClientHandlerBuilder WithUserServiceCertificateTrust(this IHttpClientHandlerBuilder builder)
    {
        return builder.ConfigureHandler(handler =>
        {
            handler.ServerCertificateCustomValidationCallback = UserServiceCertificateValidationHelper.BuildCustomServiceCertificateValidation();
        });
    }
}
