using TALMEVIO.PersonalPrint.Service.Areas.User.IPC;
using TALMEVIO.PersonalPrint.Service.Models.Sys;
using System.Threading.Tasks;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Gateway
{
    /// <summary>
    /// The type of bootstrap mechanism to use
    /// </summary>
    public enum GatewayBootstrapMethod
    {
        /// <summary>
        /// Attempt to bootstrap the main gateway uri host name via a lookup for the
        /// 'personalprint/service DNS SRV record
        /// </summary>
        PersonalPrintSrvRecord,

        /// <summary>
        /// Register using the bootstrap token from the bootstrap file placed by the installer
        /// </summary>
        Standard,
    }

    /// <summary>
    /// Bootstraps gateway client configuration.
    /// </summary>
    public interface IGatewayBootstrapService {
        /// <summary>
        /// Coordinates performing the specified set of bootstrap methods to attempt to obtain
        /// a gateway URI.
        /// </summary>
        /// <param name="methods">The set of bootstrap methods to use to attempt to obtain a gateway URI.</param>
        /// <returns>A service registration result instance detailing the result of the operation</returns>
        /// <remarks>
        /// <para>The methods will be attempted in the order specified until a success result is reached.  For
        /// example, if <see cref="GatewayBootstrapMethod.PersonalPrintSrvRecord"/> succeeds and is the first
        /// method specified (or the remaining methods are not specified, the remainder will be skipped!)</para>
        /// </remarks>
        Task<SystemServiceRegistrationResult> AttemptBootstrapAsync(params GatewayBootstrapMethod[] methods);
    }
}
