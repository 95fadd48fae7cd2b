/*
 * Exposes gateway registration and bootstrap endpoints, authorized through the Gateway
 * authentication scheme rather than the defaultPolicy used by the other system-area controllers
 * shown here. Both actions hand the work to injected services and return the resulting
 * SystemServiceRegistrationResult as the response body without changing it. Neither action reads
 * anything from the request.
 */
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Gateway;
using TALMEVIO.PersonalPrint.Service.Cryptography;
using TALMEVIO.PersonalPrint.Service.Models.Print;
using TALMEVIO.PersonalPrint.Service.Runtime;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http.Features;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;
using TALMEVIO.PersonalPrint.Service.Areas.User.IPC;
using TALMEVIO.PersonalPrint.Service.Models.Sys;
using Microsoft.Extensions.Logging;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using TALMEVIO.Gateway.API;
using ILogger = Microsoft.Extensions.Logging.ILogger;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Controllers
{
	[Area("system")]
	[Route("api/[area]/[controller]")]
	[Authorize(AuthenticationSchemes = "Gateway")]
	[ApiController]
	public class RegistrationController : ControllerBase
	{
		private readonly IGatewayRegistrationService _gatewayRegistrationService;
		private readonly ILogger<RegistrationController> _logger;
		private readonly IUserPassThruGatewayClient _userPassThruGatewayClient;
		private readonly IGatewayBootstrapService _gatewayBootstrapService;

		public RegistrationController(IGatewayRegistrationService gatewayRegistrationService, IUserPassThruGatewayClient userPassThruGatewayClient, ILogger<RegistrationController> logger, IGatewayBootstrapService gatewayBootstrapService)
		{
			// Three dependencies throw ArgumentNullException when null at construction, while the
			// bootstrap service is stored as given.
			_gatewayRegistrationService = gatewayRegistrationService ?? throw new ArgumentNullException(nameof(gatewayRegistrationService));
			_userPassThruGatewayClient = userPassThruGatewayClient ?? throw new ArgumentNullException(nameof(userPassThruGatewayClient));
			_logger = logger ?? throw new ArgumentNullException(nameof(logger));
			_gatewayBootstrapService = gatewayBootstrapService;
		}

		[HttpGet]
		public async Task<SystemServiceRegistrationResult> GetAsync()
		{
			// Passes the injected pass-through gateway client into the registration service and
			// returns that service's result unchanged.
			SystemServiceRegistrationResult result = await _gatewayRegistrationService.RegisterServiceAsync(_userPassThruGatewayClient);
			return result;
		}

		[HttpPost("bootstrap")]
		public async Task<SystemServiceRegistrationResult> BootstrapAsync()
		{
			// Always requests the Standard bootstrap method, because the route takes no input to
			// choose another.
			SystemServiceRegistrationResult result = await _gatewayBootstrapService.AttemptBootstrapAsync(GatewayBootstrapMethod.Standard);
			return result;
		}
	}
}
