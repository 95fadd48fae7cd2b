using TALMEVIO.PersonalPrint.Service.Models.Print;
using System;
using System.Linq;
using System.Threading.Tasks;
using TALMEVIO.Gateway.API.Client;
using Microsoft.Extensions.Logging;
using TALMEVIO.PersonalPrint.Service.Models;
using TALMEVIO.PersonalPrint.Service.Models.Sys;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.PrintJobs;
using TALMEVIO.PersonalPrint.Service.Models.Gateway;
using System.Text.Json;
using System.Xml.XPath;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Gateway;

/// <summary>
/// Provides persistent-storage backed gateway client configuration information.
/// </summary>
public interface IGatewayClientConfigProvider {
    /// <summary>
    /// Declared but not used by the event below, which uses EventHandler with
    /// GatewayClientConfigChangedEventArgs instead.
    /// </summary>
    public delegate void ClientConfigurationChangedHandler(GatewayClientConfig config);

    /// <summary>
    /// Retrieves the current gateway client configuration.
    /// </summary>
    /// <returns>A task to track completion of the operation</returns>
    /// <remarks>
    /// <para>Upon return, the result of the call will either be the existing persisted gateway
    /// client configuration or a new instance with defaults applied.</para>
    /// </remarks>
    Task<GatewayClientConfig> GetClientConfigAsync();

    /// <summary>
    /// Sets the gateway client configuration to be persisted
    /// </summary>
    /// <param name="config">The configuration to set - will replace the existing configuration entirely!</param>
    Task SetClientConfigAsync(GatewayClientConfig config);

    /// <summary>
    /// Notifies external listeners when the gateway client configuration is changed
    /// </summary>
    /// <remarks>
    /// This is only emitted from <see cref="SetClientConfigAsync(GatewayClientConfig)"/>
    /// </remarks>
    event EventHandler<GatewayClientConfigChangedEventArgs>? ClientConfigurationChanged;
}
