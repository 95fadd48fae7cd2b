/*
 * Defines an empty action-filter attribute, allowed once on a controller class or action method,
 * that overrides no filter behavior.
 */
using Microsoft.AspNetCore.Mvc.Filters;
using System;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Controllers;

[AttributeUsage( AttributeTargets.Class | AttributeTargets.Method, AllowMultiple = false)]    /* Work on control or on method.  */
public sealed class AllowHttpAttribute : ActionFilterAttribute
{
	public AllowHttpAttribute() { }
}
