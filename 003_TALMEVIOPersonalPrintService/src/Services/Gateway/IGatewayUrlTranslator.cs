/*
 * Reports whether the gateway is enabled and asynchronously maps a VPSX printer URI to another
 * URI.
 */
using System;
using System.Threading.Tasks;

namespace TALMEVIO.PersonalPrint.Service.Services.Gateway
{
    public interface IGatewayUrlTranslator
    {
        bool IsGatewayEnabled();
        Task<Uri> TranslateFromVpsxPrinterUriAsync(Uri vpsxUri);
    }
}
