/*
 * Asynchronously lists a print server's licensed product names and supported feature names as
 * strings; each call takes an optional cancellation token.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace TALMEVIO.PersonalPrint.Service.Services.Capabilities
{
    public interface IPrintServerCapabilities
    {
        Task<IEnumerable<string>> GetLicensedProductsAsync(CancellationToken cancellationToken = default);
        Task<IEnumerable<string>> GetSupportedFeaturesAsync(CancellationToken cancellationToken = default);
    }
}
