/*
 * Exposes an authorized POST endpoint that, on Windows only, asks ProcessHelper to start user
 * services for existing sessions and returns its result as JSON. On other platforms it answers 400
 * without calling the helper.
 */
using TALMEVIO.PersonalPrint.Service.Process;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Logging;
using System.Runtime.InteropServices;
using System.Threading.Tasks;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Controllers
{
    [Area("system")]
    [Route("api/[area]/[controller]")]
    [Authorize(Policy = "defaultPolicy")]

    [ApiController]
    public class UserServiceController : Controller
    {
        
        private readonly ILogger<UserServiceController> _logger;
        public UserServiceController(ILogger<UserServiceController> logger)
        {
            _logger = logger;
        }
        /// <summary>
        /// Ensures that the Windows user services for the existing user sessions are started
        /// </summary>
        [HttpPost("ensureRunning")]
        public Task<IActionResult> EnsureUserServicesRunningAsync()
        {
            // The check runs before any logging or helper call, so non-Windows hosts never reach
            // the Windows-specific session code.
            if (!RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
            {
                return Task.FromResult<IActionResult>(BadRequest());
            }
            _logger.LogInformation("Ensuring user services are running");
            // The controller's logger is passed along so the helper's messages share this
            // controller's log category.
            var r = ProcessHelper.StartUserServicesForExistingSessions(_logger);
            // The helper call runs synchronously, so the returned task is already complete.
            return Task.FromResult<IActionResult>(Json(r));
        }
    }
}
