using TALMEVIO.Gateway.API.Models.Capabilities;
using TALMEVIO.IPP.VPSX.Version;
using TALMEVIO.PersonalPrint.Service.Services.Print.IPP;
using TALMEVIO.PersonalPrint.Service.Services.VPSX;
using TALMEVIO.VPSX.SOAP;

namespace TALMEVIO.PersonalPrint.Service.Services.Capabilities
{
    /// <summary>
    /// Capabilities of a VPSX print server: the MFP products are asked for one by one over SOAP;
    /// the features follow from the server version it reports over IPP.
    /// </summary>
    public class VpsxPrintServerCapabilities : IPrintServerCapabilities
    {
        private static readonly Dictionary<VpsxFeature, string> FeatureNames = new()
        {
            { VpsxFeature.GetJobsAllNodes, SupportedFeature.JobsFromAllNodes },
            { VpsxFeature.GetJobsAllPrinters, SupportedFeature.JobsFromAllPrinters },
            { VpsxFeature.SortingJobs, SupportedFeature.SortJobs },
        };

        private readonly ISoapClient _soapClient;
        private readonly IVpsxUriProvider _vpsxUriProvider;
        private readonly IIPPClientProvider _ippClientProvider;

        public VpsxPrintServerCapabilities(ISoapClient soapClient, IVpsxUriProvider vpsxUriProvider, IIPPClientProvider ippClientProvider)
        {
            _soapClient = soapClient;
            _vpsxUriProvider = vpsxUriProvider;
            _ippClientProvider = ippClientProvider;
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

        /// <summary>
        /// No URI, or no answer from the server, gives no features.
        /// </summary>
        public async Task<IEnumerable<string>> GetSupportedFeaturesAsync(CancellationToken cancellationToken = default)
        {
            var uri = await _vpsxUriProvider.GetUriAsync();
            if (uri is null)
            {
                return Array.Empty<string>();
            }

            try
            {
                var support = await _ippClientProvider.UseIppClientAsync(client => client.GetFeatureSupportAsync(uri), cancellationToken);
                return support.Where(s => s.Supported).Select(s => FeatureNames[s.Feature]).ToList();
            }
            catch (HttpRequestException)
            {
                return Array.Empty<string>();
            }
        }
    }
}
