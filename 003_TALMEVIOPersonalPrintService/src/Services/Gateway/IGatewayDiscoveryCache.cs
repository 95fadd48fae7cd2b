/*
 * Contract for caching discovery documents of type DiscoveryDocumentResponse from the
 * IdentityModel client library.
 */
using IdentityModel.Client;
using Microsoft.Extensions.Options;
using System;
using System.Collections.Concurrent;
using System.Net.Http;
using System.Net.Sockets;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using TALMEVIO.PersonalPrint.Service.Configuration;

namespace TALMEVIO.PersonalPrint.Service.Services.Gateway
{
    public interface IGatewayDiscoveryCache
    {
        /// <summary>
        /// Settable lifetime of a cached document.
        /// </summary>
        TimeSpan CacheDuration { get; set; }
        Task<DiscoveryDocumentResponse> GetAsync(bool forceRefresh = false);
        /// <summary>
        /// Fetches discovery for an explicit URL under the given DiscoveryPolicy, separately from
        /// the parameterless cached call.
        /// </summary>
        Task<DiscoveryDocumentResponse> GetDiscoveryAsync(string url, DiscoveryPolicy policy);
    }
}
