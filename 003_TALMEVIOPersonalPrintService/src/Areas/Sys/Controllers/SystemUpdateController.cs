/*
 * Accepts a manual system update request and runs the system updater with the request's debug and
 * save-printer-names flags. Depending on WaitForCompletion, the update is either awaited or
 * started in the background. The request object is then returned with IsStarted set.
 */
using System.Threading.Tasks;
using TALMEVIO.Logging.Structured;
using TALMEVIO.PersonalPrint.Service.Areas.Sys.Services.Printers;
using TALMEVIO.PersonalPrint.Service.Models.Sys;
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
	public class SystemUpdateController : Controller
	{
		private readonly ILogger<SystemUpdateController> _logger;
		private readonly ISystemUpdater _updater;

		public SystemUpdateController(ILogger<SystemUpdateController> logger, ISystemUpdater updater)
		{
			_logger = logger;
			_updater = updater;
		}

		[HttpPost]
		public async Task<SystemUpdate> SystemUpdateServiceAsync([FromBody] SystemUpdate update)
		{
			_logger
				.WithProperty("enableDebug", update.EnableDebug)
				.WithProperty("savePrinterNames", update.SavePrinterNames)
				.LogInformation("Received manual system update request");

			// When waiting, IsStarted is set before the update runs, the response returns only
			// after the update finishes, and exceptions from the updater reach the caller.
			if (update.WaitForCompletion)
			{
				update.IsStarted = true;
				await _updater.UpdateAsync(default(System.Threading.CancellationToken), manualRequest: true, update.EnableDebug, update.SavePrinterNames);
			}
			else
			{
				// The task is discarded, so the response returns immediately and exceptions from
				// the updater are not observed here. Neither branch passes a real cancellation
				// token.
				_ = Task.Run(async () => await _updater.UpdateAsync(default(System.Threading.CancellationToken), manualRequest: true, update.EnableDebug, update.SavePrinterNames));
				update.IsStarted = true;
			}
			
			return update;
		}
	}
}
