/*
 * Action filter that lets HTTPS requests through, and answers a plain-HTTP request with 404 unless
 * an AllowHttpAttribute is among the action's filters; it does nothing after the action runs.
 */
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Filters;

namespace TALMEVIO.PersonalPrint.Service.Areas.Sys.Controllers;

public class HttpActionFilter : IActionFilter
{
    public void OnActionExecuting(ActionExecutingContext context)
    {
        if (context.HttpContext.Request.IsHttps)
        {
            return;
        }

        if (context.Filters.Any(x => x is AllowHttpAttribute))
        {
            return;
        }


        context.Result = new NotFoundResult();
    }


    public void OnActionExecuted(ActionExecutedContext context)
    {
    }
}
