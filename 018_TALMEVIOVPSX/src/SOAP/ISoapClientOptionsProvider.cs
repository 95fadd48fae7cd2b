/*
 * Supplies SoapClientOptions asynchronously, so they can be loaded on demand.
 */
namespace TALMEVIO.VPSX.SOAP;

public interface ISoapClientOptionsProvider
{
    Task<SoapClientOptions> GetSoapOptionsAsync();
}
