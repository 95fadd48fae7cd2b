/*
 * Builds a user profile by fetching the Gateway profile and the licensed product list
 * concurrently, then adding the anyLang capability flag. User name, email and display name come
 * from the current authentication ticket's claims. If email or display name is still missing, they
 * come from the stored id_token. A missing ticket, principal or token leaves those fields unset
 * instead of failing.
 */
using TALMEVIO.Gateway.API.Client.UserProfile;
using TALMEVIO.OIDC.Core.Authentication;
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.Director;
using TALMEVIO.PersonalPrint.Service.Models.User;
using TALMEVIO.PersonalPrint.Service.Services.Capabilities;
using Microsoft.AspNetCore.Authentication;
using Microsoft.IdentityModel.JsonWebTokens;
using System.Security.Claims;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.Gateway
{
	/// <summary>
	/// Cloud profile service that uses Gateway session.
	/// Retrieves profile from Gateway's session-based endpoint.
	/// </summary>
	public class GatewayProfileService : IProfileService
	{
		private TALMEVIO.Gateway.API.Client.IGatewayClient _gatewayClient;
		private IPrintServerCapabilities _capabilities;
		private PersistentAuthenticationStateProvider _authenticationStateProvider;
		private readonly JsonWebTokenHandler _tokenHandler;

		public GatewayProfileService(TALMEVIO.Gateway.API.Client.IGatewayClient gatewayClient, IPrintServerCapabilities capabilities, PersistentAuthenticationStateProvider authenticationStateProvider)
		{
			_gatewayClient = gatewayClient;
			_capabilities = capabilities;
			_authenticationStateProvider = authenticationStateProvider;
			_tokenHandler = new JsonWebTokenHandler();
		}

		public async Task<UserProfileData> GetProfileAsync()
		{
			// Make individual calls in parallel
			var profileTask = _gatewayClient.GetUserProfileAsync();
			var licenseTask = _capabilities.GetLicensedProductsAsync();

			// Both tasks finish before Result is read below, so those reads do not block; an
			// exception from either call surfaces here.
			await Task.WhenAll(profileTask, licenseTask);

			var data = new UserProfileData
			{
				Profile = profileTask.Result,
				IsSecurePrintLicensed = licenseTask.Result.Contains("mfpSecurePrint"),
				IsSecureScanLicensed = licenseTask.Result.Contains("mfpSecureScan"),
				IsAnyLangAllowed = await _capabilities.IsSupported("anyLang")
			};

			var authTicket = await _authenticationStateProvider.GetAuthenticationTicketAsync();

			// Without a principal, the profile and license data are still returned, with user
			// name, email and display name left null.
			if (authTicket?.Principal == null)
			{
				return data;
			}

			// Fill from auth ticket claims
			data.UserName = authTicket.Principal.Claims.FirstOrDefault(x => x.Type == "preferred_username")?.Value;
			data.Email = authTicket.Principal.Claims.FirstOrDefault(x => x.Type == "email")?.Value;
			data.DisplayName = authTicket.Principal.Claims.FirstOrDefault(x => x.Type == "name")?.Value;

			// Check id_token for missing claims
			if (!string.IsNullOrEmpty(data.Email) && !string.IsNullOrEmpty(data.DisplayName))
			{
				return data;
			}

			string? idToken = authTicket.Properties.GetTokenValue("id_token");

			if (idToken == null)
			{
				return data;
			}

			// A token that cannot be read leaves the claim-derived values as they are.
			try
			{
				var jwt = _tokenHandler.ReadJsonWebToken(idToken);
				// The ??= operator fills only null values, so an empty email or name claim from
				// the ticket is kept rather than replaced.
				data.Email ??= jwt.Claims.FirstOrDefault(x => x.Type == "email")?.Value;
				data.DisplayName ??= jwt.Claims.FirstOrDefault(x => x.Type == "name")?.Value;
			}
			catch (Exception)
			{
			}

			return data;
		}
	}
}
