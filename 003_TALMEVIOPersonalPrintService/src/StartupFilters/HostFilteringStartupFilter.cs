/*
 * Adds host-filtering middleware ahead of the app's configured middleware, so Host header checks
 * run first.
 */
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;

namespace TALMEVIO.PersonalPrint.Service.StartupFilters;

internal class HostFilteringStartupFilter : IStartupFilter
{
    public Action<IApplicationBuilder> Configure(Action<IApplicationBuilder> next)
    {
        return builder =>
        {
            builder.UseHostFiltering();
            next(builder);
        };
    }
}
