/*
 * Single-method contract that turns an IPPRequestContext into an IPP Response asynchronously.
 * Callers hand over the whole request context and receive the finished response.
 */
using System.Threading.Tasks;
using TALMEVIO.IPP;
using TALMEVIO.PersonalPrint.Service.Models.Print;
using TALMEVIO.PersonalPrint.Service.Services.Capabilities;
using TALMEVIO.PersonalPrint.Service.Services.Print;
using TALMEVIO.PersonalPrint.Service.Services.Print.Windows;
using TALMEVIO.PersonalPrint.Service.Services.VPSX;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace TALMEVIO.PersonalPrint.Service.Services.IPP
{
    public interface IIPPRequestHandler
    {
        Task<Response> ProcessRequestAsync(IPPRequestContext context);
    }
}
