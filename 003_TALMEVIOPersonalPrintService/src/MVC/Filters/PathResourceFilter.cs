using Microsoft.AspNetCore.Mvc;
using System.Diagnostics.CodeAnalysis;
using Microsoft.AspNetCore.Mvc.Filters;

namespace TALMEVIO.PersonalPrint.Service.MVC.Filters;

public class PathResourceFilter : IResourceFilter
{
    private readonly Func<string, bool> _filter;

    /// <summary>
    /// Initializes a new instance of the <see cref="PathResourceFilter"/> class.
    /// </summary>
    /// <param name="filter">Path filter function.</param>
    internal PathResourceFilter(Func<string, bool> filter)
    {
        // A null filter fails here at construction rather than on the first request.
        _filter = filter ?? throw new ArgumentNullException(nameof(filter));
    }

    /// <inheritdoc cref="IResourceFilter.OnResourceExecuted" />
    public void OnResourceExecuted(ResourceExecutedContext context) { }

    /// <inheritdoc cref="IResourceFilter.OnResourceExecuting" />
    public void OnResourceExecuting(ResourceExecutingContext context)
    {
        // Any path the filter matches is answered as not found before model binding and the action
        // run, so a hidden endpoint looks like one that does not exist.
        if (_filter((string)context.HttpContext.Request.Path))
        {
            // Setting Result short-circuits the rest of the pipeline; the body is an empty string.
            context.Result = new NotFoundObjectResult("");
        }
    }
}
