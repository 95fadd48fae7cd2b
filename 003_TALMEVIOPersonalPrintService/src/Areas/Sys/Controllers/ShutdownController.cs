/*
 * Shuts down user service instances connected through the SignalR user service hub. When the
 * request names sessions, the user service tracker resolves them to hub connection IDs, and only
 * those connections receive the shutdown call. When it names none, the call is broadcast to every
 * connected client. The request object is returned unchanged in both cases.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TALMEVIO.Logging.Structured;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Hubs;
using TALMEVIO.PersonalPrint.Service.Models.Sys;
using TALMEVIO.PersonalPrint.Service.Runtime;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using ILogger = Microsoft.Extensions.Logging.ILogger;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Controllers
{
	[Area("system")]
	[Route("api/[area]/[controller]")]
	[Authorize(Policy = "defaultPolicy")]
	[ApiController]
	public class ShutdownController : Controller
	{
		private readonly ILogger<ShutdownController> _logger;
		private readonly Microsoft.AspNetCore.SignalR.IHubContext<UserServiceHub, IUserServiceClient> _userServiceHub;
		private readonly IUserServiceTracker _userServiceTracker;

		public ShutdownController(ILogger<ShutdownController> logger, Microsoft.AspNetCore.SignalR.IHubContext<UserServiceHub, IUserServiceClient> userServiceHub, IUserServiceTracker userServiceTracker)
		{
			_logger = logger;
			_userServiceHub = userServiceHub;
			_userServiceTracker = userServiceTracker;
		}

		[HttpPost("UserService")]
		public async Task<Shutdown> ShutdownUserServiceAsync([FromBody] Shutdown shutdown)
		{
			_logger
			    .WithProperty("sessions", shutdown?.Sessions)
			    .LogDebug("Received user service shutdown request");

			// A null body, null Sessions or an empty list all fall through to the broadcast below.
			// When sessions are listed but none resolve, nothing is sent, so a non-empty list
			// never widens to all clients.
			if (shutdown?.Sessions?.Any() == true)
			{
				List<string> targetConns = new List<string>();
				foreach (string session in shutdown.Sessions)
				{
				    // Sessions the tracker does not know are skipped without a log entry. A
				    // session name given twice adds the same connection ID twice.
				    if (_userServiceTracker.TryGetSession(session, out UserServiceSessionInfo info))
					{
						_logger
							.WithProperty("sessionId", session)
							.WithProperty("connectionId", info.ConnectionId)
							.LogInformation("Shutdown will be sent to user service");
						targetConns.Add(info.ConnectionId);
					}
				}

				// The hub call is skipped when no listed session resolved.
				if (targetConns.Any())
				{
					await _userServiceHub.Clients.Clients(targetConns).ShutdownAsync();
					_logger.WithProperty("count", targetConns.Count).LogInformation("Shutdown sent to user services");
				}

				return shutdown;
			}

			_logger.LogInformation("Shutting down all user service sessions");
			await _userServiceHub.Clients.All.ShutdownAsync();
			return shutdown;
		}
	}
}
