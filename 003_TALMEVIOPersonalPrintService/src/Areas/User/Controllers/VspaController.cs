using TALMEVIO.PersonalPrint.Service.Areas.User.IPC;
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.VSPA;
using TALMEVIO.PersonalPrint.Service.Configuration;
using TALMEVIO.PersonalPrint.Service.Models.VSPA;
using TALMEVIO.PersonalPrint.Service.Services.VSPA;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Options;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Controllers;

/// <summary>
/// Receives the VSPA session events sent by the "user vspa" command and processes them for the
/// current session; the default policy applies to every action here.
/// </summary>
[Area("user")]
[Route("api/[area]/[controller]")]
[Authorize(Policy = "defaultPolicy")]
[ApiController]
public class VspaController : ControllerBase
{
    private readonly IVspaService _vspaService;
    private readonly IVspaSessionSource _vspaSessionSource;
    private readonly IOptionsMonitor<VspaConfiguration> _vspaConfig;
    private readonly ILogger<VspaController> _logger;

    public VspaController(IVspaService vspaService, IVspaSessionSource vspaSessionSource,
        IOptionsMonitor<VspaConfiguration> vspaConfig, ILogger<VspaController> logger)
    {
        _vspaService = vspaService;
        _vspaSessionSource = vspaSessionSource;
        _vspaConfig = vspaConfig;
        _logger = logger;
    }

    [HttpPost]
    public async Task<VspaConnectResult> Post([FromBody] VspaEvent vspaEvent)
    {
        // With VSPA disabled the event is not processed and the command is told so.
        if (_vspaConfig.CurrentValue.Operation == VspaOperation.Disabled)
        {
            _logger.LogWarning("VSPA event {EventType} ignored: VSPA is disabled", vspaEvent.EventType);
            return new VspaConnectResult { Success = false };
        }

        // The session is refreshed so the event applies to the terminal the user is on now.
        var session = await _vspaSessionSource.GetSessionInfoAsync(true);
        if (session == null)
        {
            _logger.LogWarning("VSPA event {EventType} ignored: no VSPA session information", vspaEvent.EventType);
            return new VspaConnectResult { Success = false };
        }

        _logger.LogInformation("Processing VSPA event {EventType} from the command line", vspaEvent.EventType);
        await _vspaService.ProcessEventAsync(session, vspaEvent.EventType);

        return new VspaConnectResult
        {
            Success = true,
            Terminal = session.Terminal,
            IpAddress = session.IpAddress,
            UserGroups = session.UserGroups
        };
    }
}
