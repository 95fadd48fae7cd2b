/*
 * Reports that the system service is running, with its short version string and the caller's
 * identity name and authentication type. The root GET allows anonymous callers, so the user fields
 * may be null there. The Windows route requires the Windows policy and otherwise returns the same
 * object.
 */
using System;
using TALMEVIO.PersonalPrint.Service.Models.Sys;
using TALMEVIO.PersonalPrint.Service.Runtime;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Controllers
{
	[Area("system")]
	[Route("api/[area]/[controller]")]
	[Authorize(Policy = "defaultPolicy")]
	[ApiController]
	public class StatusController : Controller
	{
		[HttpGet]
		[AllowAnonymous]
		public SystemServiceStatus Get()
		{
			return GetStatus();
		}

		[HttpGet("Windows")]
		[Authorize("Windows")]
		public SystemServiceStatus GetWindows()
		{
			return GetStatus();
		}

		/// <summary>
		/// Centralize creation of a status object.
		/// </summary>
		private SystemServiceStatus GetStatus()
		{
			return new SystemServiceStatus
			{
				Running = true,
				Version = VersionHelper.ShortVersionString,
				User = User?.Identity?.Name,
				AuthenticationType = User?.Identity?.AuthenticationType
			};
		}
	}
}
