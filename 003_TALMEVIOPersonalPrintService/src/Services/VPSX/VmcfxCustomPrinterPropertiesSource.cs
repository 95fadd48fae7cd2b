using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;

using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;

using TALMEVIO.Gateway.API.Models.PrintServer;
using TALMEVIO.Http;
using TALMEVIO.PersonalPrint.Service.Cache;
using TALMEVIO.PersonalPrint.Service.Http;
using TALMEVIO.PersonalPrint.Service.Models.VPSX.JSON;
using TALMEVIO.Logging.Structured;

namespace TALMEVIO.PersonalPrint.Service.Services.VPSX
{
    /// <summary>
    /// Represents a source of custom user printer properties.
    /// Unlike standard user properties which are cached at startup, custom user properties
    /// are environment-specific and must be cached on demand based on the VPSX endpoint.
    /// </summary>
    internal class VmcfxCustomPrinterPropertiesSource : ICustomPrinterPropertiesSource, ICacheableSource<Uri, IEnumerable<PrintServerCustomPrinterProperty>>
    {
        private readonly IVpsxUriProvider _vpsxUriProvider;
        private readonly HttpClient _httpClient;
        private readonly IMemoryCache _memoryCache;
        private readonly ILogger<VmcfxCustomPrinterPropertiesSource> _logger;

        /// <summary>
        /// Every endpoint's result is cached for 12 hours, including an empty list returned after a
        /// failed fetch.
        /// </summary>
        private static readonly TimeSpan CacheTime = TimeSpan.FromHours(12);

        /// <summary>
        /// Initializes a new instance of the <see cref="VmcfxCustomPrinterPropertiesSource"/> class.
        /// </summary>
        /// <param name="vpsxUriProvider">Provider for getting the current VPSX endpoint URI.</param>
        /// <param name="httpClient">HTTP client for fetching custom user properties.</param>
        /// <param name="memoryCache">Memory cache for storing the properties.</param>
        /// <param name="logger">Logger.</param>
        public VmcfxCustomPrinterPropertiesSource(IVpsxUriProvider vpsxUriProvider, HttpClient httpClient, IMemoryCache memoryCache, ILogger<VmcfxCustomPrinterPropertiesSource> logger)
        {
            _vpsxUriProvider = vpsxUriProvider;
            _httpClient = httpClient;
            _memoryCache = memoryCache;
            _logger = logger;
        }

        /// <summary>
        /// Gets the cache key prefix for the source.
        /// </summary>
        public string CacheKeyPrefix => "PrintServerCustomPrinterProperty";

        /// <summary>
        /// Gets the cache time for the source, per <paramref name="cacheObject" />.
        /// </summary>
        /// <param name="key">URI used to retrieve the source object.</param>
        /// <param name="cacheObject">Object to cache.</param>
        /// <returns>Timespan to cache the object.</returns>
        public TimeSpan GetCacheTime(Uri key, IEnumerable<PrintServerCustomPrinterProperty> cacheObject) => CacheTime;

        /// <summary>
        /// Retrieves custom user properties for the currently configured VPSX endpoint.
        /// </summary>
        /// <returns>A collection of custom printer properties.</returns>
        public async Task<IEnumerable<PrintServerCustomPrinterProperty>> GetUserPropertiesAsync()
        {
            // Get the VPSX endpoint URI from the provider
            Uri? vpsxUri = await _vpsxUriProvider.GetUriAsync();
            // With no configured endpoint an empty list is returned without touching the cache.
            if (vpsxUri == null)
            {
                return [];
            }

            // Build the URI for the custom user properties file
            UriBuilder userPropertiesUriBuilder = new(vpsxUri)
            {
                Path = "/vmcfx/customize.usrprops.js"
            };

            Uri userPropertiesUri = userPropertiesUriBuilder.Uri;

            // Cache the custom user properties based on the user properties URI
            IEnumerable<PrintServerCustomPrinterProperty> result = await this.RetrieveCacheableObjectAsync(_memoryCache, userPropertiesUri);

            return result;
        }

        /// <summary>
        /// Retrieves custom user properties from the specified URI.
        /// </summary>
        /// <param name="uri">URI of the customize.usrprops.js file.</param>
        /// <returns>A collection of custom printer properties.</returns>
        public async Task<IEnumerable<PrintServerCustomPrinterProperty>> RetrieveObjectAsync(Uri uri)
        {
            try
            {
                using HttpResponseMessage response = await _httpClient.GetAsync(uri);

                response.EnsureSuccessStatusCode();

                DeserializedHttpResponseMessage<VmcfxUsrProps>? wrapper = await response.DeserializeAsync<VmcfxUsrProps>();
                List<PrintServerCustomPrinterProperty> customProperties = [];

                // The file defines exactly nine fixed slots; missing slots are skipped, so the
                // list can have gaps in numbering.
                for (int i = 1; i <= 9; i++)
                {
                    VmcfxUsrProp? userProp = GetUserPropertyFromJson(wrapper?.DeserializedContent, i);
                    if (userProp != null)
                    {
                        PrintServerCustomPrinterProperty customProperty = new()
                        {
                            Name = $"User Property {i}",
                            IconKey = userProp.icon,
                            IsActive = userProp.active,
                            Strings = new Dictionary<string, string>()
                        };

                        // The "default" icon key and non-absolute values stay key-only; only an
                        // absolute URI fills IconUri.
                        if (userProp.icon != null && userProp.icon != "default" &&
                            Uri.TryCreate(userProp.icon, UriKind.Absolute, out Uri? iconUri))
                        {
                            customProperty.IconUri = iconUri;
                        }

                        // Every culture falls back to the English label, and that falls back to
                        // "User Property n", so every culture key always has a non-empty string.
                        string defaultString = string.IsNullOrEmpty(userProp.enUS) ? $"User Property {i}" : userProp.enUS;

                        customProperty.Strings.Add("en-US", defaultString);
                        customProperty.Strings.Add("en-GB", string.IsNullOrEmpty(userProp.enGB) ? defaultString : userProp.enGB);
                        customProperty.Strings.Add("de-DE", string.IsNullOrEmpty(userProp.de) ? defaultString : userProp.de);
                        customProperty.Strings.Add("ja-JA", string.IsNullOrEmpty(userProp.ja) ? defaultString : userProp.ja);
                        customProperty.Strings.Add("ru-RU", string.IsNullOrEmpty(userProp.ru) ? defaultString : userProp.ru);
                        customProperty.Strings.Add("ko-KO", string.IsNullOrEmpty(userProp.ko) ? defaultString : userProp.ko);
                        customProperty.Strings.Add("it-IT", string.IsNullOrEmpty(userProp.it) ? defaultString : userProp.it);
                        customProperty.Strings.Add("fr-FR", string.IsNullOrEmpty(userProp.fr) ? defaultString : userProp.fr);
                        customProperty.Strings.Add("es-ES", string.IsNullOrEmpty(userProp.es) ? defaultString : userProp.es);
                        customProperty.Strings.Add("zh-Hant", string.IsNullOrEmpty(userProp.zhHant) ? defaultString : userProp.zhHant);
                        customProperty.Strings.Add("zh-Hans", string.IsNullOrEmpty(userProp.zhHans) ? defaultString : userProp.zhHans);

                        customProperties.Add(customProperty);
                    }
                }

                return customProperties;
            }
            catch (HttpRequestException hre)
            {
                _logger.WithProperty("uri", uri).LogError(hre, "HTTP request for user properties failed");
            }
            catch (JsonException je)
            {
                _logger.WithProperty("uri", uri).LogError(je, "User properties response invalid");
            }
            catch (Exception ex)
            {
                _logger.WithProperty("uri", uri).LogError(ex, "Failed to fetch user properties");
            }

            // Any failure ends in an empty list rather than an exception, and that empty list is
            // then cached like a success.
            return [];
        }

        /// <summary>
        /// Gets the user property at the specified index from the JSON content.
        /// </summary>
        /// <param name="json">JSON content.</param>
        /// <param name="index">Index of the user property.</param>
        /// <returns>The user property at the specified index, or null if not found.</returns>
        private static VmcfxUsrProp? GetUserPropertyFromJson(VmcfxUsrProps? json, int index)
        {
            // Indexes outside 1 to 9 fall back to slot 1; a null document gives null for every
            // slot.
            return index switch
            {
                1 => json?.UserProperty1,
                2 => json?.UserProperty2,
                3 => json?.UserProperty3,
                4 => json?.UserProperty4,
                5 => json?.UserProperty5,
                6 => json?.UserProperty6,
                7 => json?.UserProperty7,
                8 => json?.UserProperty8,
                9 => json?.UserProperty9,
                _ => json?.UserProperty1
            };
        }

        /// <summary>
        /// Perform any necessary caching at startup.
        /// </summary>
        /// <param name="services">Service provider.</param>
        /// <returns>A task containing the asynchronous work.</returns>
        public async Task CacheAtStartupAsync(IServiceProvider services)
        {
            try
            {
                _logger.LogTrace("Retrieving VMCFX custom user properties for cache");
                IEnumerable<PrintServerCustomPrinterProperty> customUserProperties = await GetUserPropertiesAsync();
                // This call goes through the cache, so at startup it warms the entry for the
                // current endpoint; the services argument is not used.
                _logger.WithProperty("activeCount", customUserProperties.Count(x => x.IsActive)).LogDebug("Determined VMCFX custom user properties for cache");
            }
            catch (Exception ex)
            {
                _logger.LogError(ex, "Failed to retrieve VMCFX custom user properties for cache");
            }
        }
    }
}
