/*
 * Renders a Razor view, named by viewName, with a typed model into either a string or a Stream.
 * TModel is inferred from the model argument, so callers seldom write it out.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc.Abstractions;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Microsoft.AspNetCore.Mvc.Razor;
using Microsoft.AspNetCore.Mvc.ViewEngines;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using Microsoft.AspNetCore.Routing;
using Microsoft.Extensions.Hosting;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace TALMEVIO.PersonalPrint.Service.Services.UI
{
    public interface IRazorViewRenderer
    {
        Task<string> RenderViewToStringAsync<TModel>(string viewName, TModel model);

        Task<Stream> RenderViewToStreamAsync<TModel>(string viewName, TModel model);
    }
}
