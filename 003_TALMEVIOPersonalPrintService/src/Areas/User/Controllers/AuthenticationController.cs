/*
 * Receives a sign-in callback posted as JSON to the user area's oidc route, under the default
 * authorization policy, and hands its URL and optional state to the injected callback processor.
 * It answers 200 with no body once that call returns.
 */
using TALMEVIO.PersonalPrint.Service.Areas.User.Authentication;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TALMEVIO.Util.Validation;
using System.ComponentModel.DataAnnotations;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Controllers;

[Area("user")]
[Route("api/[area]/[controller]")]
[Authorize(Policy = "defaultPolicy")]
[ApiController]
public class AuthenticationController : ControllerBase
{
    private readonly OidcCustomUrlLoginProcessor _oidcCallbackProcessor;

    public AuthenticationController(OidcCustomUrlLoginProcessor oidcCallbackProcessor)
    {
        _oidcCallbackProcessor = oidcCallbackProcessor;
    }

    [HttpPost("oidc")]
    public IActionResult Post([FromBody] OidcCallbackResponse response)
    {
        _oidcCallbackProcessor.ProcessCallback(response.Url, response.State);
        // Ok is reached only if ProcessCallback returns without throwing; any exception from it is
        // left to the framework.
        return Ok();
    }

    public class OidcCallbackResponse
    {
        [Required]
        [Uri]
        public string Url { get; set; } = null!;
        [Unrestricted("State can be any value.")]
        public string? State { get; set; }
    }
}
