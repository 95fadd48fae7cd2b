using Microsoft.AspNetCore.Http;
using Serilog.Context;

namespace TALMEVIO.PersonalPrint.Service.Logging;

/// <summary>
/// Adds the id of the command that sent a request (header
/// <see cref="Constants.CommandIdHttpHeader"/>) as "commandId" to everything logged while the
/// request is handled, so a command's log and the service's log can be matched.
/// </summary>
public class CommandIdLoggingMiddleware
{
    private readonly RequestDelegate _next;

    public CommandIdLoggingMiddleware(RequestDelegate next)
    {
        _next = next ?? throw new ArgumentNullException(nameof(next));
    }

    public async Task InvokeAsync(HttpContext context)
    {
        var commandId = context.Request.Headers[Constants.CommandIdHttpHeader].ToString();
        if (string.IsNullOrEmpty(commandId))
        {
            await _next(context);
            return;
        }

        using (LogContext.PushProperty("commandId", commandId))
        {
            await _next(context);
        }
    }
}
