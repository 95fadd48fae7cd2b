using TALMEVIO.Logging.Structured;
using TALMEVIO.OIDC.Core.Authentication;
using TALMEVIO.PersonalPrint.Service.Configuration;
using TALMEVIO.PersonalPrint.Service.Models.Print;
using TALMEVIO.PersonalPrint.Service.Models.VPSX;
using TALMEVIO.PersonalPrint.Service.Services.IPP;
using TALMEVIO.PersonalPrint.Service.Services.Print;
using Microsoft.AspNetCore.Components.Authorization;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using System.Security.Claims;

namespace TALMEVIO.PersonalPrint.Service.Services.VPSX
{
	/// <summary>
	/// Provides and caches the IPP URI of the current VPSX server.
	/// </summary>
	public class VpsxIppUriProvider : IVpsxIppUriProvider
	{
		private readonly IMemoryCache _memoryCache;
		private readonly ILocalVpsxPrinterSource _localPrinterSource;
		private readonly IPrintServerPrinterSource _printServerPrinterSource;
		private readonly IOptionsMonitor<AuthenticationConfig> _authConfig;
		private readonly PersistentAuthenticationStateProvider _authenticationStateProvider;
		private readonly ILogger<VpsxIppUriProvider> _logger;

		private const string CurrentUriKey = "CurrentVpsxIppUri";
		private const string UriChoicesKey = "VpsxIppUriChoices";

		/// <summary>
		/// Initializes a new instance of the <see cref="VpsxIppUriProvider"/> class.
		/// </summary>
		/// <param name="memoryCache">The memory cache.</param>
		/// <param name="localPrinterSource">The local printer source.</param>
		/// <param name="printServerPrinterSource">The print server printer source.</param>
		/// <param name="authConfig">The authentication configuration monitor.</param>
		/// <param name="authenticationStateProvider">The authentication state provider.</param>
		/// <param name="logger">The logger.</param>
		public VpsxIppUriProvider(IMemoryCache memoryCache, ILocalVpsxPrinterSource localPrinterSource, IPrintServerPrinterSource printServerPrinterSource, IOptionsMonitor<AuthenticationConfig> authConfig, PersistentAuthenticationStateProvider authenticationStateProvider, ILogger<VpsxIppUriProvider> logger)
		{
			_memoryCache = memoryCache;
			_localPrinterSource = localPrinterSource;
			_printServerPrinterSource = printServerPrinterSource;
			_authConfig = authConfig;
			_authenticationStateProvider = authenticationStateProvider;
			_logger = logger;
		}

		/// <inheritdoc />
		/// <summary>
		/// Gets the current VPSX IPP URI. May be <see langword="null"/> if the current URI is unknown.
		/// </summary>
		/// <returns>The current VPSX IPP URI or <see langword="null"/> if unknown.</returns>
		public async Task<Uri?> GetCurrentUriAsync()
		{
			// Gateway mode bypasses the cache and discovery entirely, so the configured gateway
			// URL always wins, even over a URI set earlier.
			if (IsGatewayConfigured)
			{
				return _authConfig.CurrentValue?.GatewayUrl;
			}

			// A cached null also counts as a hit, so after SetCurrentUri(null) this returns null
			// without retrying discovery.
			if (_memoryCache.TryGetValue(CurrentUriKey, out Uri? currentUri))
			{
				return currentUri;
			}

			var uriChoices = await GetUriChoicesAsync();

			// Choices are ordered so the first is the server shared by the most installed
			// printers, or the single server found via SOAP.
			var firstUri = uriChoices?.FirstOrDefault();

			// Nothing is cached when no choice exists, so the next call tries again once the
			// choices entry expires.
			if (firstUri == null)
			{
				return null;
			}

			SetCurrentUri(firstUri);

			_memoryCache.Set(CurrentUriKey, firstUri);

			return firstUri;
		}

		/// <summary>
		/// Sets the current VPSX base IPP URI.
		/// </summary>
		/// <param name="uri">The IPP URI to set as current.</param>
		public void SetCurrentUri(Uri? uri)
		{
			// Ignored in gateway mode because GetCurrentUriAsync never reads the cache then.
			if (IsGatewayConfigured)
			{
				return;
			}

			_memoryCache.Set(CurrentUriKey, uri);
		}

		/// <summary>
		/// Gets one or more available VPSX IPP URI choices based on the installed printers, or otherwise based on the SOAP API. May be empty if the URI(s) are unknown.
		/// </summary>
		/// <returns>One or more IPP URI choices.</returns>
		public async Task<IEnumerable<Uri>> GetUriChoicesAsync()
		{
			if (IsGatewayConfigured)
			{
				// The gateway URL may be null here, giving a one-element sequence that holds null.
				return [_authConfig.CurrentValue?.GatewayUrl];
			}

			return await _memoryCache.GetOrCreateAsync(UriChoicesKey, async entry =>
			{
				var uriChoices = await RetrieveUriChoices();

				// If we don't have any URIs to return, then we probably aren't authenticated yet, so set a very short expiration, otherwise cache for 10 minutes
				entry.AbsoluteExpirationRelativeToNow = uriChoices.Any() ? TimeSpan.FromMinutes(10) : TimeSpan.FromMinutes(1);

				return uriChoices;
			});
		}

		/// <summary>
		/// Gets whether gateway authentication is enabled.
		/// </summary>
		private bool IsGatewayConfigured =>
			_authConfig?.CurrentValue?.Login?.AuthenticationMethod == AuthenticationMethod.Gateway;

		/// <summary>
		/// Retrieves any VPSX IPP printer URIs that can be determined based on known printers etc.
		/// </summary>
		private async Task<IEnumerable<Uri>> RetrieveUriChoices()
		{
			List<LocalVpsxPrinter>? localPrinters = null;

			// Should be able to find VPSX printers if we are on the network
			try
			{
				_logger.LogTrace("Retrieving local VPSX printers to determine VPSX server IPP URI");

				// Any failure is logged and treated like finding no printers, which falls through
				// to the signed-in lookup.
				localPrinters = (await _localPrinterSource.GetLocalVpsxPrintersAsync()).ToList();
			}
			catch (Exception e)
			{
				_logger.LogError(e, "Failed to retrieve local VPSX printers");
			}

			// Local printers take priority, and the print server is only asked when none are
			// installed or they cannot be listed.
			if (localPrinters?.Any() == true)
			{
				// Group by base server URI and then order by most shared URI
				var serverUris = localPrinters
					.GroupBy(x => IppUtils.GetVpsxUriFromUri(x.VpsxPrinter.IppUrl))
					.OrderByDescending(x => x.Count())
					.Select(x => x.Key)
					.ToList();

				_logger.WithProperty("serverUris", serverUris)
					.LogTrace("Found one or more VPSX server IPP URIs based on installed printers");

				var uris = new List<Uri>();

				// Base URIs that do not parse as absolute are dropped, so this can return an empty
				// list even though printers were found.
				foreach (var uri in serverUris)
				{
					if (Uri.TryCreate(uri, UriKind.Absolute, out Uri? serverUri))
					{
						uris.Add(serverUri);
					}
				}

				return uris;
			}

			var authenticationState = await _authenticationStateProvider.GetAuthenticationStateAsync();

			// Asking the print server requires a signed-in user, so an unauthenticated caller gets
			// an empty result that is cached for one minute.
			if (authenticationState.User?.Identity?.IsAuthenticated != true)
			{
				_logger.LogTrace("Skipping retrieval of VPSX IPP URI from printer due to unauthenticated state");

				return Array.Empty<Uri>();
			}

			// Fallback to trying to get a printer
			_logger.LogTrace("Attempting to retrieve a VPSX server IPP URI via SOAP");

			// One printer is enough because only its server's base URI is needed.
			var pagingMask = new VpsxPrinterPagingMask
			{
				ItemsPerPage = 1
			};

			try
			{
				var printers = await _printServerPrinterSource.GetPrinterPageAsync(pagingMask);

				// A page with no printers, or a URI that does not parse, falls through to the
				// empty result.
				if (printers.Printers.Any() && Uri.TryCreate(IppUtils.GetVpsxUriFromUri(printers.Printers.First().IppUrl), UriKind.Absolute, out var serverUri))
				{
					_logger.WithProperty("uri", serverUri)
						.LogTrace("Determined a VPSX server IPP URI via SOAP");

					return [serverUri];
				}
			}
			catch (Exception e)
			{
				_logger.LogError(e, "Failed to retrieve a printer to determine VPSX server IPP URI");
			}

			return [];
		}
	}
}
