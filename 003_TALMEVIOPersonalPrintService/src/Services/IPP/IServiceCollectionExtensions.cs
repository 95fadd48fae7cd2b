/*
 * Registers the IPP server with dependency injection. Each request handler is added as a transient
 * service, together with a factory delegate that maps an IPP operation code to a handler instance.
 * Callers resolve that delegate, pass it the decoded operation, and get back a fresh handler, or
 * null when no handler exists for that operation.
 */
using Microsoft.Extensions.DependencyInjection;

namespace TALMEVIO.PersonalPrint.Service.Services.IPP
{
    public static class IServiceCollectionExtensions
    {
        public static IServiceCollection AddIppServer(this IServiceCollection services)
        {
            // Transient lifetime means every resolution creates a new handler, so no handler state
            // carries over between requests.
            return services
                .AddTransient<GetPrinterAttributesHandler>()
                .AddTransient<PrintJobHandler>()
                .AddTransient<GetJobAttributesHandler>()
                .AddTransient<CancelJobHandler>()
                .AddTransient<ValidateJobHandler>()
                .AddTransient<GetJobsHandler>()
                .AddTransient<PurgeJobsHandler>()
                .AddTransient<VendorOperationsHandler>()
                .AddTransient<Func<TALMEVIO.IPP.Operation, IIPPRequestHandler?>>((svcProvider) =>
                {
                    // The delegate captures the provider that resolved it, so handlers and their
                    // dependencies come from that same provider or scope.
                    return (TALMEVIO.IPP.Operation operation) =>
                    {
                        // Only eight operation codes map to handlers; the caller must treat the
                        // null from the fallback arm as an unsupported operation.
                        return operation switch
                        {
                            TALMEVIO.IPP.Operation.GetPrinterAttributes => svcProvider.GetRequiredService<GetPrinterAttributesHandler>(),
                            TALMEVIO.IPP.Operation.PrintJob => svcProvider.GetRequiredService<PrintJobHandler>(),
                            TALMEVIO.IPP.Operation.GetJobAttributes => svcProvider.GetRequiredService<GetJobAttributesHandler>(),

                            TALMEVIO.IPP.Operation.CancelJob => svcProvider.GetRequiredService<CancelJobHandler>(),
                            TALMEVIO.IPP.Operation.ValidateJob => svcProvider.GetRequiredService<ValidateJobHandler>(),
                            TALMEVIO.IPP.Operation.GetJobs => svcProvider.GetRequiredService<GetJobsHandler>(),
                            TALMEVIO.IPP.Operation.PurgeJobs => svcProvider.GetRequiredService<PurgeJobsHandler>(),
                            TALMEVIO.IPP.Operation.VendorOperations => svcProvider.GetRequiredService<VendorOperationsHandler>(),

                            _ => null
                        };
                    };
                });
        }
    }
}
