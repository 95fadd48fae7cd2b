/*
 * Service task options holding two strings: an IPP URI and a VPSID.
 */
namespace TALMEVIO.Migration.WebApi.Models.ServiceTasks.Options
{
    public class VpsxPrinterMappingsAutoCreateOptions : IServiceTaskOptions
    {
        public string VpsxIppUri { get; set; }

        public string VPSID { get; set; }
    }
}
