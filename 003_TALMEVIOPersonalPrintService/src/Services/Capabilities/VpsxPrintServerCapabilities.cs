using TALMEVIO.Gateway.API.Models.Capabilities;
using TALMEVIO.PersonalPrint.Service.Services.VPSX;
using TALMEVIO.VPSX.SOAP;

namespace TALMEVIO.PersonalPrint.Service.Services.Capabilities
{
    /// <summary>
    /// Capabilities of a VPSX print server reached over SOAP: the MFP products are asked for one
    /// by one; the server reports no optional features.
    /// </summary>
    public class VpsxPrintServerCapabilities : IPrintServerCapabilities
    {
        private readonly ISoapClient _soapClient;
        private readonly IVpsxUriProvider _vpsxUriProvider;

        public VpsxPrintServerCapabilities(ISoapClient soapClient, IVpsxUriProvider vpsxUriProvider)
        {
            _soapClient = soapClient;
            _vpsxUriProvider = vpsxUriProvider;
        }

        public async Task<IEnumerable<string>> GetLicensedProductsAsync(CancellationToken cancellationToken = default)
        {
            var uri = await _vpsxUriProvider.GetUriAsync();
            if (uri is null)
            {
                return Array.Empty<string>();
            }

            var products = new List<string>();
            if (await _soapClient.IsMfpsecurePrintLicensedAsync(uri, cancellationToken))
            {
                products.Add(LicensedProduct.MfpSecurePrint);
            }
            if (await _soapClient.IsMfpsecureScanLicensedAsync(uri, cancellationToken))
            {
                products.Add(LicensedProduct.MfpSecureScan);
            }

            return products;
        }

        public Task<IEnumerable<string>> GetSupportedFeaturesAsync(CancellationToken cancellationToken = default)
        {
            return Task.FromResult<IEnumerable<string>>(Array.Empty<string>());
        }
    }
}
