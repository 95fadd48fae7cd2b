/*
 * Returns the same Options instance on every call, so replacing Options changes what later
 * requests see.
 */
using System.Threading.Tasks;

namespace TALMEVIO.VPSX.SOAP
{
    public class SoapClientOptionsProvider : ISoapClientOptionsProvider
    {
        public Task<SoapClientOptions> GetSoapOptionsAsync()
        {
            return Task.FromResult(Options);
        }
        
        public SoapClientOptions Options { get; set; } = new();
    }
}
