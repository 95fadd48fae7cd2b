/*
 * Authenticates a desktop user against a configured gateway, either through an interactive browser
 * OIDC login or through a silent Windows single sign-on token request. Both entry points check the
 * configured gateway URL, load the cached discovery document, then ask the system service over IPC
 * for a stored client configuration. Without a valid configuration, the bootstrap path signs in
 * with fixed bootstrap credentials, has the system service register a client, and trades the
 * result for a delegate token; otherwise the stored client credentials are used directly. The
 * requested scopes are filtered against what discovery advertises, and success becomes an
 * AuthenticationTicket holding access, refresh and optional identity tokens.
 */
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Security.Claims;
using System.Security.Cryptography;
using System.Text.Json;
using System.Text.Json.Serialization;
using IdentityModel;
using IdentityModel.Client;
using IdentityModel.OidcClient;
using TALMEVIO.Configuration;
using TALMEVIO.Gateway.API;
using TALMEVIO.Logging.Structured;
using TALMEVIO.OIDC;
using TALMEVIO.PersonalPrint.Service.Areas.User.Authentication;
using TALMEVIO.PersonalPrint.Service.Areas.User.Authentication.Exceptions;
using TALMEVIO.PersonalPrint.Service.Areas.User.IPC;
using TALMEVIO.PersonalPrint.Service.Configuration;
using TALMEVIO.PersonalPrint.Service.Http;
using TALMEVIO.PersonalPrint.Service.Models.Gateway;
using TALMEVIO.PersonalPrint.Service.Models.Sys;
using TALMEVIO.PersonalPrint.Service.Services.Gateway;
using TALMEVIO.PersonalPrint.Service.Services.UI;
using TALMEVIO.PersonalPrint.Service.ViewModels;
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Hosting;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;
using Microsoft.IdentityModel.JsonWebTokens;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Gateway
{
	/// <summary>
	/// One instance serves the interactive, logoff and single sign-on roles; the interactive and
	/// SSO entry points share discovery lookup, scope selection and ticket building.
	/// </summary>
	internal class GatewayAuthenticationRequestHandler : IBrowserDrivenSignOnAuthenticationHandler, ILogoffAuthenticationHandler, TALMEVIO.PersonalPrint.Service.Areas.User.Authentication.IAuthenticationRequestHandler, ISingleSignOnAuthenticationHandler
	{
		/// <summary>
		/// Used only to relay the gateway registration request through the system service during
		/// bootstrap.
		/// </summary>
		private readonly ISystemServiceGatewayPassThruClient gatewayPassThruClient;
		/// <summary>
		/// Used only to read the client configuration the system service holds, which decides
		/// between the bootstrap and registered-client paths.
		/// </summary>
		private readonly ISystemServiceIpc systemServiceIpc;
		/// <summary>
		/// CurrentValue is read at the start of each attempt, so a changed GatewayUrl applies to
		/// the next login without recreating the handler.
		/// </summary>
		private readonly IOptionsMonitor<GatewayAuthenticationOptions> optionsMonitor;
		/// <summary>
		/// Extra authorization request parameters shared by both browser strategies and logged with
		/// the scopes; built once here, so the theme is read from configuration only when the
		/// handler is constructed.
		/// </summary>
		private readonly List<KeyValuePair<string, string>> _oidcParameters;
		/// <summary>
		/// Only parses tokens so their claims can be logged and their validity times copied into
		/// ticket properties.
		/// </summary>
		private readonly JsonWebTokenHandler _tokenHandler;
		private readonly ILogger<GatewayAuthenticationRequestHandler> logger;
		private readonly ILoggerFactory loggerFactory;
		/// <summary>
		/// Exchanges registered client credentials plus the bootstrap access token for a delegate
		/// token.
		/// </summary>
		private readonly IGatewayDelegateTokenClient gatewayDelegateTokenClient;
		private readonly IGatewayDiscoveryCache gatewayDiscoveryCache;
		private readonly IRazorViewRenderer viewRenderer;
		/// <summary>
		/// Supplies the web root the loopback listener serves from while rendering the login
		/// response page.
		/// </summary>
		private readonly IWebHostEnvironment hostEnvironment;
		/// <summary>
		/// Used only by the two SSO paths, in place of a browser login.
		/// </summary>
		private readonly IGatewayWindowsAuthClient gatewayWindowsAuthClient;
		/// <summary>
		/// Used only when discovery enables the custom URL scheme login.
		/// </summary>
		private readonly OidcCustomUrlLoginProcessor oidcLoginProcessor;
		/// <summary>
		/// Supplies the named "TALMEVIO.Gateway" client to the OIDC library for its HTTP calls.
		/// </summary>
		private readonly IHttpClientFactory httpClientFactory;

		public GatewayAuthenticationRequestHandler(
			ISystemServiceGatewayPassThruClient gatewayPassThruClient,
			ISystemServiceIpc systemServiceIpc,
			IOptionsMonitor<GatewayAuthenticationOptions> optionsMonitor,
			IConfiguration configuration,
			ILogger<GatewayAuthenticationRequestHandler> logger,
			ILoggerFactory loggerFactory,
			IGatewayDelegateTokenClient gatewayDelegateTokenClient,
			IGatewayDiscoveryCache gatewayDiscoveryCache,
			IRazorViewRenderer viewRenderer,
			IWebHostEnvironment hostEnvironment,
			IGatewayWindowsAuthClient gatewayWindowsAuthClient,
			OidcCustomUrlLoginProcessor oidcLoginProcessor,
			IHttpClientFactory httpClientFactory)
		{
			this.gatewayPassThruClient = gatewayPassThruClient;
			this.systemServiceIpc = systemServiceIpc;
			this.optionsMonitor = optionsMonitor;
			this.logger = logger;
			this.loggerFactory = loggerFactory;
			this.gatewayDelegateTokenClient = gatewayDelegateTokenClient;
			this.gatewayDiscoveryCache = gatewayDiscoveryCache;
			this.viewRenderer = viewRenderer;
			this.hostEnvironment = hostEnvironment;
			this.gatewayWindowsAuthClient = gatewayWindowsAuthClient;
			this.oidcLoginProcessor = oidcLoginProcessor;
			this.httpClientFactory = httpClientFactory;
			// A single "theme" parameter taken from configuration is sent with every browser
			// authorization request.
			_oidcParameters =
			[
				new("theme", configuration.GetGatewayTheme())
			];
			_tokenHandler = new JsonWebTokenHandler();
		}

		public async Task<AuthenticateResult> AuthenticateAsync(UserAuthenticationContext context)
		{
			// The options are read once, so the same URL is logged, validated and passed down for
			// the whole attempt.
			var options = optionsMonitor.CurrentValue;
			using var logScope = logger.WithProperty("authority", options.GatewayUrl)
				.BeginScope();

			// An empty or relative value, such as "gateway.local", fails the absolute-URI check
			// and returns a failed result carrying a ConfigurationException before any network
			// call.
			if (string.IsNullOrEmpty(options.GatewayUrl) || !Uri.TryCreate(options.GatewayUrl, UriKind.Absolute, out _))
			{
				var configEx = new ConfigurationException("Failed to authenticate due to an invalid value for 'GatewayUrl' in the configuration");
				logger.LogError(configEx, "Failed to authenticate due to a configuration error");
				return AuthenticateResult.Fail(configEx);
			}

			await context.UpdateProgressAsync(AuthenticationProgress.RetrievingDiscoveryData, "Retrieving Gateway discovery data...");
			// An error result becomes a connectivity failure that wraps the discovery exception,
			// or a GatewayUnavailableException when there is none, so callers can tell an
			// unreachable gateway apart from a rejected login.
			var disco = await gatewayDiscoveryCache.GetAsync(false);
			if (disco.IsError)
			{
				logger.WithProperty("error", disco.Error)
					.WithProperty("errorType", disco.ErrorType)
					.WithProperty("httpError", disco.HttpErrorReason)
					.LogWarning("Failed to refresh access token due to the gateway not responding");
				return AuthenticateResult.Fail(new RemoteAuthenticationConnectivityException(disco.Exception ?? new GatewayUnavailableException("Failed to retrieve Gateway discovery document")));
			}

			try
			{
				await context.UpdateProgressAsync(AuthenticationProgress.RetrievingClientConfig, "Retrieving user service Gateway client configuration...");
				// A null or invalid configuration is treated as not yet registered, which sends
				// the user through the bootstrap login and registration.
				var clientConfig = await systemServiceIpc.GetGatewayClientConfigAsync();	
				if (clientConfig == null || !clientConfig.IsValid())
				{
					return await PerformBootstrapLoginAsync(context, options.GatewayUrl, disco);
				}
				else
				{
					return await PerformUserServiceLoginAsync(context, options.GatewayUrl, clientConfig, disco);
				}
			}
			catch (Exception ex)
			{
				logger.LogError(ex, "Failed to authentication due to unhandled exception");
				return AuthenticateResult.Fail("Failed to authenticate due to an error in the authentication process");
			}
		}

		public Task LogoffAsync()
		{
			return Task.CompletedTask;
		}

		public string DisplayName => "Gateway";

		public string Issuer => "Gateway";

		/// <summary>
		/// Method.ToString() is the authentication scheme name of both ticket kinds built below.
		/// </summary>
		public AuthenticationMethod Method => AuthenticationMethod.Gateway;

		/// <summary>
		/// Follows the same steps as AuthenticateAsync, but routes to the SSO helpers, which
		/// request a token from the Windows-auth client instead of opening a browser.
		/// </summary>
		public async Task<AuthenticateResult> AttemptSingleSignOnAsync(UserAuthenticationContext context)
		{
			// This method is similar to AuthenticateAsync but designed to be non-interactive
			// It will only succeed if it can silently obtain tokens without user interaction
			var options = optionsMonitor.CurrentValue;
			using var logScope = logger.WithProperty("authority", options.GatewayUrl)
				.BeginScope();

			if (string.IsNullOrEmpty(options.GatewayUrl) || !Uri.TryCreate(options.GatewayUrl, UriKind.Absolute, out _))
			{
				var configEx = new ConfigurationException("Single sign-on failed due to an invalid value for 'GatewayUrl' in the configuration");
				logger.LogError(configEx, "Failed to authenticate due to a configuration error");
				return AuthenticateResult.Fail(configEx);
			}

			await context.UpdateProgressAsync(AuthenticationProgress.RetrievingDiscoveryData, "Retrieving Gateway discovery data...");
			var disco = await gatewayDiscoveryCache.GetAsync(false);
			if (disco.IsError)
			{
				// HttpErrorReason is read only when an HTTP response exists; a transport failure
				// before any response leaves it null in the log.
				logger.WithProperty("error", disco.Error)
					.WithProperty("errorType", disco.ErrorType)
					.WithProperty("httpError", disco.HttpResponse is not null ? disco.HttpErrorReason : null)
					.LogWarning("Single sign-on failed due to the gateway not responding");
				return AuthenticateResult.Fail(new RemoteAuthenticationConnectivityException(disco.Exception ?? new GatewayUnavailableException("Failed to retrieve Gateway discovery document")));
			}

			try
			{
				await context.UpdateProgressAsync(AuthenticationProgress.RetrievingClientConfig, "Retrieving user service Gateway client configuration...");
				var clientConfig = await systemServiceIpc.GetGatewayClientConfigAsync();
				if (clientConfig == null || !clientConfig.IsValid())
				{
					return await PerformBootstrapSsoAsync(context, disco);
				}
				else
				{
					return await PerformUserServiceSsoAsync(context, clientConfig, disco);
				}
			}
			catch (Exception ex)
			{
				logger.LogError(ex, "Failed to authentication due to unhandled exception");
				return AuthenticateResult.Fail("Failed to authenticate due to an error in the authentication process");
			}
		}

		/// <summary>
		/// Signs in with the registered client's own credentials and turns the browser login result
		/// straight into a ticket, with no registration step. An empty client id or secret fails
		/// before any browser is launched.
		/// </summary>
		private async Task<AuthenticateResult> PerformUserServiceLoginAsync(UserAuthenticationContext context, string gatewayUrl, ClientConfig clientConfig, DiscoveryDocumentResponse disco)
		{
			var scopesToRequest = GetUserServiceScopesToRequest(disco);
			logger.WithProperty("scopes", scopesToRequest)
				.WithProperty("parameters", _oidcParameters)
				.LogInformation("Performing gateway authentication");

			if (string.IsNullOrEmpty(clientConfig.ClientId) || string.IsNullOrEmpty(clientConfig.ClientSecret))
			{
				return AuthenticateResult.Fail("Failed to authenticate with the gateway: Invalid client configuration");
			}


			var loginResult = await PerformOidcLoginAsync(
				context,
				gatewayUrl,
				disco,
				clientConfig.ClientId,
				clientConfig.ClientSecret,
				scopesToRequest);

			if (!loginResult.IsError)
			{
				await context.UpdateProgressAsync(AuthenticationProgress.ProcessingResponse, "Processing token response...");
				return ProcessLoginResult(loginResult);
			}
			else
			{
				logger.WithProperty("error", loginResult.Error)
					.WithProperty("errorDescription", loginResult.ErrorDescription)
					.LogError("Failed to authenticate with the gateway");
				// The failure message carries only ErrorDescription; the Error code appears only
				// in the log.
				return AuthenticateResult.Fail("Failed to authenticate with the gateway: " + loginResult.ErrorDescription);
			}
		}

		/// <summary>
		/// On first run the browser login uses fixed bootstrap client credentials. The access token
		/// it yields is used only to register and request a delegate token, and the principal from
		/// this login is not placed in the ticket.
		/// </summary>
		private async Task<AuthenticateResult> PerformBootstrapLoginAsync(UserAuthenticationContext context, string gatewayUrl, DiscoveryDocumentResponse disco)
		{
			var scopesToRequest = GetBootstrapScopesToRequest(disco);
			logger.WithProperty("scopes", scopesToRequest)
				.WithProperty("parameters", _oidcParameters)
				.LogInformation("Performing initial gateway authentication");

			var loginResult = await PerformOidcLoginAsync(
				context,
				gatewayUrl,
				disco,
				clientId: "YOUR_BOOTSTRAP_CLIENT_ID",
				clientSecret: "YOUR_BOOTSTRAP_CLIENT_SECRET",
				scopesToRequest: scopesToRequest);

			if (!loginResult.IsError)
			{
				await context.UpdateProgressAsync(AuthenticationProgress.RegisteringClient, "Registering client...");
				return await RegisterAndRequestDelegateTokenAsync(context, loginResult.AccessToken);
			}
			else
			{
				logger.WithProperty("error", loginResult.Error)
					.WithProperty("errorDescription", loginResult.ErrorDescription)
					.LogError("Failed to authenticate with the gateway");
				return AuthenticateResult.Fail("Failed to authenticate with the gateway: " + loginResult.ErrorDescription);
			}
		}

		/// <summary>
		/// Builds the OIDC client options shared by both browser strategies. Authority validation
		/// compares strings ignoring case, so a configured URL that differs from the discovered
		/// issuer only in letter case still passes.
		/// </summary>
		private Task<LoginResult> PerformOidcLoginAsync(
			UserAuthenticationContext context, string gatewayUrl, DiscoveryDocumentResponse response,
			string clientId, string clientSecret, IEnumerable<string> scopesToRequest)
		{
			var opts = new OidcClientOptions
			{
				Authority = gatewayUrl,
				ClientId = clientId,
				ClientSecret = clientSecret,
				Scope = string.Join(' ', scopesToRequest),
				LoggerFactory = loggerFactory,
				HttpClientFactory = _ => httpClientFactory.CreateClient("TALMEVIO.Gateway"),
				Policy =
				{
					Discovery = { AuthorityValidationStrategy = new StringComparisonAuthorityValidationStrategy(StringComparison.OrdinalIgnoreCase) }
				}
			};

			// determine login strategy based on response from Gateway
			var allowCustomRedirect = response.TryGetBoolean("allow_lrspdm");
			// TryGetBoolean yields a nullable value; only an explicit true selects the custom URL
			// scheme path, while false, an absent field or an unreadable value all fall back to
			// the loopback HTTP listener.
			return allowCustomRedirect == true
				? PerformCustomUrlSchemeLoginAsync(context, opts)
				: PerformHttpListenerLoginAsync(context, opts);
		}

		/// <summary>
		/// Runs the login through a local loopback listener that receives the browser redirect; the
		/// page the browser shows is produced by StreamLoginResponse. The event callbacks move
		/// progress to browser-launched and then to code redemption.
		/// </summary>
		private async Task<LoginResult> PerformHttpListenerLoginAsync(UserAuthenticationContext context, OidcClientOptions opts)
		{
			var loopbackOpts = new LoopbackHttpOptions
			{
				WebRoot = hostEnvironment.WebRootPath,
				ResponseGenerator = StreamLoginResponse
			};

			var events = new OidcLoginEvents
			{
				BrowserLaunched = async () =>
				{
					await context.UpdateProgressAsync(AuthenticationProgress.BrowserLaunched, "Waiting for browser authentication...");
				},
				RedirectReceived = async _ =>
				{
					await context.UpdateProgressAsync(AuthenticationProgress.RedeemingAuthCode, "Redeeming authorization code...");
				}
			};

			await context.UpdateProgressAsync(AuthenticationProgress.RetrievingDiscoveryData, null);

			try
			{
				var res = await OidcLogin.LoginAsync(opts, loopbackOpts, _oidcParameters, events);
				return res;
			}
			catch (Exception ex)
			{
				logger.LogError(ex, "OIDC HTTP loopback authentication failed");
				return new LoginResult("unknown_error", ex.Message);
			}
		}

		/// <summary>
		/// The processor drives browser launch and callback handling. When it returns no
		/// LoginResult, its error and description are wrapped into an error LoginResult, so callers
		/// can test IsError the same way for both strategies.
		/// </summary>
		private async Task<LoginResult> PerformCustomUrlSchemeLoginAsync(UserAuthenticationContext context, OidcClientOptions opts)
		{
			var authCtx = new OidcLoginContext(opts)
			{
				Parameters = _oidcParameters,
				OnBrowserLaunched = async () =>
				{
					await context.UpdateProgressAsync(AuthenticationProgress.BrowserLaunched, "Waiting for browser authentication...");
				},
				OnCallbackReceived = async _ =>
				{
					await context.UpdateProgressAsync(AuthenticationProgress.RedeemingAuthCode, "Redeeming authorization code...");
				}
			};
			var result = await oidcLoginProcessor.LoginAsync(authCtx);
			return result.LoginResult ?? new LoginResult(result.Error, result.ErrorDescription);
		}

		/// <summary>
		/// Registration must report success and a valid registration before a delegate token is
		/// requested with the registered client credentials and the bootstrap access token. A
		/// delegate response that is null or in error fails the login; a good one becomes a ticket.
		/// </summary>
		private async Task<AuthenticateResult> RegisterAndRequestDelegateTokenAsync(UserAuthenticationContext context, string accessToken)
		{
			var registrationResultJson = await RegisterWithGatewayAsync(accessToken);
			// Success is false when Registration is null, and the short-circuit means IsValid runs
			// only on a non-null registration that reported success.
			if (!registrationResultJson.Success || !registrationResultJson.Registration.IsValid())
			{
				logger.LogError("System service reported a failure to register");
				return AuthenticateResult.Fail("Failed to perform initial gateway authentication due to a system service registration failure");
			}

			var delegateTokenResponse = await RequestDelegateTokenAsync(registrationResultJson);
			if (delegateTokenResponse is not null && !delegateTokenResponse.IsError)
			{
				await context.UpdateProgressAsync(AuthenticationProgress.ProcessingResponse, "Processing token response...");
				return ProcessDelegateTokenResponseAsync(delegateTokenResponse);
			}
			else
			{
				logger.WithProperty("error", delegateTokenResponse?.Error)
					.WithProperty("errorType", delegateTokenResponse?.ErrorType)
					.WithProperty("errorDescription", delegateTokenResponse?.ErrorDescription)
					.WithProperty("httpStatusCode", delegateTokenResponse?.HttpStatusCode)
					.WithProperty("httpErrorReason", delegateTokenResponse?.HttpErrorReason)
					.LogError("Failed to perform initial gateway authentication");
				// When the response is null the message ends after the colon, because the
				// null-conditional yields null and string concatenation treats it as empty.
				return AuthenticateResult.Fail("Gateway initialization login failed: " + delegateTokenResponse?.Error);
			}
		}

		/// <summary>
		/// Called with the status the loopback listener is about to send; only 200 gives the
		/// success page, and any other status, such as 400, renders the same view with Success
		/// false and "Invalid request.".
		/// </summary>
		private async Task StreamLoginResponse(Stream outputStream, int status)
		{
			var model = new OidcLoginResponse();
			if (status == 200)
			{
				model.Success = true;
				model.Message = "You can now close the browser and return to the Personal Print Manager.";
			}
			else
			{
				model.Success = false;
				model.Message = "Invalid request.";
			}
			var renderStream = await viewRenderer.RenderViewToStreamAsync("_OidcLoginView", model);

			await renderStream.CopyToAsync(outputStream);
		}

		/// <summary>
		/// Builds the ticket from a browser login. The principal is the library's User, expiry is
		/// AccessTokenExpiration converted to UTC, and issued time is AuthenticationTime; the
		/// parsed access token is used only to log its claims.
		/// </summary>
		private AuthenticateResult ProcessLoginResult(LoginResult loginResult)
		{
			var token = _tokenHandler.ReadJsonWebToken(loginResult.AccessToken);
			logger.WithProperty("claims", token.Claims)
				.LogInformation("Authenticated via gateway successfully");
			var properties = new AuthenticationProperties
			{
				ExpiresUtc = loginResult.AccessTokenExpiration.ToUniversalTime(),
				AllowRefresh = true,
				IssuedUtc = loginResult.AuthenticationTime
			};
			// The refresh token is stored as returned; id_token is added only when present, so
			// code that reads stored tokens must allow for it to be missing.
			var tokens = new List<AuthenticationToken>
			{
				new AuthenticationToken { Name = "access_token", Value = loginResult.AccessToken },
				new AuthenticationToken { Name = "refresh_token", Value = loginResult.RefreshToken }
			};
			if (!string.IsNullOrEmpty(loginResult.IdentityToken))
			{
				tokens.Add(new AuthenticationToken { Name = "id_token", Value = loginResult.IdentityToken });
			}
			// StoreTokens keeps the tokens in the properties' items, where they can later be read
			// back by name such as "access_token".
			properties.StoreTokens(tokens);
			return AuthenticateResult.Success(new AuthenticationTicket(loginResult.User, properties, Method.ToString()));
		}

		/// <summary>
		/// Gives delegate tickets the identity authentication type "ppm-user-service-delegate",
		/// which tells them apart from the "windows" tickets built by the same helper.
		/// </summary>
		private AuthenticateResult ProcessDelegateTokenResponseAsync(TokenResponse tokenResponse)
		{
			return ProcessTokenResponse(tokenResponse, "ppm-user-service-delegate");
		}

		/// <summary>
		/// Requires both an access and a refresh token; if either is missing the result fails
		/// before any parsing. The principal's claims come from the access token, not the identity
		/// token, and the ticket's issued and expiry times come from the access token's own
		/// validity window.
		/// </summary>
		private AuthenticateResult ProcessTokenResponse(TokenResponse tokenResponse, string authType)
		{
			if (string.IsNullOrEmpty(tokenResponse.AccessToken))
			{
				logger.WithProperty("authType", authType).LogError("No access token received in token response");
				return AuthenticateResult.Fail("No access token received in token response");
			}

			if (string.IsNullOrEmpty(tokenResponse.RefreshToken))
			{
				logger.WithProperty("authType", authType).LogError("No refresh token received in token response");
				return AuthenticateResult.Fail("No refresh token received in token response");
			}

			var token = _tokenHandler.ReadJsonWebToken(tokenResponse.AccessToken);
			// The identity token is parsed only so its claims can be logged beside the access
			// token's.
			var idToken = !string.IsNullOrEmpty(tokenResponse.IdentityToken)
				? _tokenHandler.ReadJsonWebToken(tokenResponse.IdentityToken)
				: null;
			logger.WithProperty("accessTokenClaims", token.Claims)
				.WithProperty("identityTokenClaims", idToken?.Claims)
				.WithProperty("authType", authType)
				.LogInformation("Successfully retrieved token from gateway");
			var properties = new AuthenticationProperties
			{
				ExpiresUtc = token.ValidTo.ToUniversalTime(),
				AllowRefresh = true,
				IssuedUtc = token.ValidFrom.ToUniversalTime()
			};
			var tokens = new List<AuthenticationToken>
			{
				new AuthenticationToken { Name = "access_token", Value = tokenResponse.AccessToken },
				new AuthenticationToken { Name = "refresh_token", Value = tokenResponse.RefreshToken }
			};
			if (!string.IsNullOrEmpty(tokenResponse.IdentityToken))
			{
				tokens.Add(new AuthenticationToken { Name = "id_token", Value = tokenResponse.IdentityToken });
			}
			properties.StoreTokens(tokens);
			return AuthenticateResult.Success(
				new AuthenticationTicket(
					new ClaimsPrincipal(new ClaimsIdentity(token.Claims, authType)),
					properties,
					Method.ToString()
					)
			);
		}

		/// <summary>
		/// Scopes that are supported by older versions of Gateway2.0 API that may still be pre-installed at user sites.
		/// </summary>
		private static readonly string[] GatewayFix1Scopes = new[]
		{
			"gw:capabilities",
			"gw:capabilities:read",
			"gw:capabilities:write",
			"gw:client",
			"gw:client:read",
			"gw:client:write",
			"gw:config",
			"gw:config:read",
			"gw:config:write",
			"gw:directory",
			"gw:directory:device:read",
			"gw:directory:group:read",
			"gw:directory:user:read",
			"gw:security:user",
			"gw:ipp",
			"gw:ipp:job",
			"gw:ipp:job:cancel",
			"gw:ipp:job:pause",
			"gw:ipp:job:read",
			"gw:ipp:job:resume",
			"gw:ipp:job:submit",
			"gw:ipp:printer",
			"gw:ipp:printer:install",
			"gw:ipp:printer:pause",
			"gw:ipp:printer:purgeJobs",
			"gw:ipp:printer:read",
			"gw:ipp:printer:resume",
			"gw:ipp:server",
			"gw:ipp:server:auditReport",
			"gw:ipp:server:driverUpload",
			"gw:ipp:server:read",
			"gw:license",
			"gw:license:read",
			"gw:license:write",
			"gw:localDelivery",
			"gw:log:read",
			"gw:logins",
			"gw:logins:device",
			"gw:logins:device:read",
			"gw:logins:device:write",
			"gw:logins:user",
			"gw:logins:user:read",
			"gw:logins:user:write",
			"gw:client:ppm:sys:write",
			"gw:printServer",
			"gw:printServer:custom:read",
			"gw:printServer:job",
			"gw:printServer:job:read",
			"gw:printServer:job:write",
			"gw:printServer:location:read",
			"gw:printServer:policy:read",
			"gw:printServer:printer:install:read",
			"gw:printServer:printer:read",
			"gw:printServer:securePrint",
			"gw:printServer:securePrint:read",
			"gw:printServer:securePrint:write",
			"gw:security",
			"gw:security:rules",
			"gw:security:rules:read",
			"gw:security:rules:write",
			"gw:userAuth",
			"gw:userProfile",
			"gw:userProfile:read",
			"gw:userProfile:write",
			"gw:client:vpsx:write",
			"gw:vspa:desktop",
			"gw:userInfo:directory",
			"email", // these are always applicable to normal user connections
			"openid", // these are always applicable to normal user connections
			"profile", // these are always applicable to normal user connections
			"offline_access", // these are always applicable to normal user connections
		};

		/// <summary>
		/// With any advertised scopes, the result is the bootstrap set kept in its own order and
		/// filtered to those discovery lists; with none, the fixed legacy list filters instead. For
		/// example, if discovery lists only openid and profile, just those bootstrap scopes are
		/// requested, and a set sharing nothing gives an empty array.
		/// </summary>
		private static string[] GetBootstrapScopesToRequest(DiscoveryDocumentResponse disco)
		{
			if (disco.ScopesSupported.Any())
			{
				return GatewayScopes.PpmUserBootstrap.Where(s => disco.ScopesSupported.Contains(s)).ToArray();
			}
			else
			{
				return GatewayScopes.PpmUserBootstrap.Where(s => GatewayFix1Scopes.Contains(s)).ToArray();
			}
		}

		/// <summary>
		/// With no advertised scopes, the legacy list filters the user service set as in the
		/// bootstrap case. When scopes are advertised and allow_ppm_alias is explicitly true, a
		/// fixed five-scope array is returned without checking it against ScopesSupported;
		/// otherwise the set is filtered by what discovery lists.
		/// </summary>
		private static string[] GetUserServiceScopesToRequest(DiscoveryDocumentResponse disco)
		{
			if (!disco.ScopesSupported.Any())
			{
				return GatewayScopes.PpmUserService.Where(s => GatewayFix1Scopes.Contains(s)).ToArray();
			}
			else
			{
				var allowAliasScopes = disco.TryGetBoolean("allow_ppm_alias");
				if (allowAliasScopes == true)
				{
					return new[] { "openid", "profile", "email", "offline_access", "gw:ppm:user" };
				}
				else
				{
					return GatewayScopes.PpmUserService.Where(s => disco.ScopesSupported.Contains(s)).ToArray();
				}
			}
		}

		/// <summary>
		/// Without both a client id and a secret from the registration no request is sent, and the
		/// null returned is reported as a failure by the caller.
		/// </summary>
		private async Task<TokenResponse?> RequestDelegateTokenAsync(RegistrationResult registrationResult)
		{
			logger.LogInformation("Requesting delegate token from the gateway");
			var delegateTokenResponse = registrationResult.Registration.ClientId is not null && registrationResult.Registration.ClientSecret is not null
				? await gatewayDelegateTokenClient.GetNewTokenAsync(registrationResult.Registration.ClientId, registrationResult.Registration.ClientSecret, registrationResult.AccessToken)
				: null;
			return delegateTokenResponse;
		}

		/// <summary>
		/// The access token is kept with the registration result because the delegate token request
		/// needs it as well as the registered credentials.
		/// </summary>
		private async Task<RegistrationResult> RegisterWithGatewayAsync(string accessToken)
		{
			logger.LogInformation("Sending gateway registration request to the system service");
			var registration = await gatewayPassThruClient.RegisterWithGatewayAsync(accessToken);
			return new RegistrationResult(registration, accessToken);
		}

		/// <summary>
		/// Pairs the system service's registration result with the access token that produced it;
		/// Success treats a null registration as failure.
		/// </summary>
		private record RegistrationResult(SystemServiceRegistrationResult Registration, string AccessToken)
		{
			internal bool Success => Registration?.Success is true;
		};

		/// <summary>
		/// Uses the same bootstrap credentials and scope selection as the browser bootstrap, but
		/// gets its token from the Windows-auth client. A null response, an error response and an
		/// empty access token are checked in that order, and a refresh token is not required
		/// because only the access token is passed on to registration.
		/// </summary>
		private async Task<AuthenticateResult> PerformBootstrapSsoAsync(UserAuthenticationContext context, DiscoveryDocumentResponse disco)
		{
			var scopesToRequest = GetBootstrapScopesToRequest(disco);
			logger.WithProperty("scopes", scopesToRequest)
				.WithProperty("parameters", _oidcParameters)
				.LogInformation("Performing initial gateway single sign-on authentication");

			await context.UpdateProgressAsync(AuthenticationProgress.AttemptingSso, null);

			var tokenResponse = await gatewayWindowsAuthClient.GetSsoTokenAsync(
				disco,
				clientId: "YOUR_BOOTSTRAP_CLIENT_ID",
				clientSecret: "YOUR_BOOTSTRAP_CLIENT_SECRET",
				scopesToRequest: scopesToRequest);

			if (tokenResponse == null)
			{
				logger.LogError("No token response received");
				return AuthenticateResult.Fail("No token response received");
			}

			if (tokenResponse.IsError)
			{
				logger.WithProperty("error", tokenResponse.Error)
					.WithProperty("errorType", tokenResponse.ErrorType)
					.WithProperty("errorDescription", tokenResponse.ErrorDescription)
					.WithProperty("httpStatusCode", tokenResponse.HttpStatusCode)
					.WithProperty("httpErrorReason", tokenResponse.HttpErrorReason)
					.LogError("Token response indicates error");
				
				// Error details go only to the log; the returned failure message is the same for
				// every error.
				return AuthenticateResult.Fail($"Failed token response received");
			}

			if (string.IsNullOrEmpty(tokenResponse.AccessToken))
			{
				logger.LogError("No access token received in response");
				return AuthenticateResult.Fail("No access token received in response");
			}

			// Follow the same pattern as other bootstrap scenarios - register and request delegate token
			return await RegisterAndRequestDelegateTokenAsync(context, tokenResponse.AccessToken);
		}

		/// <summary>
		/// Uses the registered client's credentials for a silent Windows-auth token, then builds a
		/// ticket with authentication type "windows". There is no separate empty access token check
		/// here because ProcessTokenResponse rejects missing access and refresh tokens.
		/// </summary>
		private async Task<AuthenticateResult> PerformUserServiceSsoAsync(UserAuthenticationContext context, ClientConfig clientConfig, DiscoveryDocumentResponse disco)
		{
			var scopesToRequest = GetUserServiceScopesToRequest(disco);
			logger.WithProperty("scopes", scopesToRequest)
				.WithProperty("parameters", _oidcParameters)
				.LogInformation("Performing gateway single sign-on authentication");

			// This check runs before the AttemptingSso progress update, so an invalid
			// configuration fails without that step ever being reported.
			if (string.IsNullOrEmpty(clientConfig.ClientId) || string.IsNullOrEmpty(clientConfig.ClientSecret))
			{
				return AuthenticateResult.Fail("Invalid client configuration");
			}

			await context.UpdateProgressAsync(AuthenticationProgress.AttemptingSso, null);

			var tokenResponse = await gatewayWindowsAuthClient.GetSsoTokenAsync(
				disco,
				clientConfig.ClientId,
				clientConfig.ClientSecret,
				scopesToRequest);

			if (tokenResponse == null)
			{
				logger.LogError("No token response received");
				return AuthenticateResult.Fail("No token response received");
			}

			if (tokenResponse.IsError)
			{
				logger.WithProperty("error", tokenResponse.Error)
					.WithProperty("errorType", tokenResponse.ErrorType)
					.WithProperty("errorDescription", tokenResponse.ErrorDescription)
					.WithProperty("httpStatusCode", tokenResponse.HttpStatusCode)
					.WithProperty("httpErrorReason", tokenResponse.HttpErrorReason)
					.LogError("Token response indicates error");
				return AuthenticateResult.Fail($"Failed token response received");
			}

			await context.UpdateProgressAsync(AuthenticationProgress.ProcessingResponse, "Processing token response...");

			logger.LogInformation("Gateway single sign-on successful");
			return ProcessTokenResponse(tokenResponse, "windows");
		}
	}
}
