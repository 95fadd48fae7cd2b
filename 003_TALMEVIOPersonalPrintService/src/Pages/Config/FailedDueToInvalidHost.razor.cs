#nullable disable

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using System;

namespace TALMEVIO.PersonalPrint.Service.Pages.Config
{
    public partial class FailedDueToInvalidHost : ComponentBase
    {
        /// <summary>
        /// Only the host is reported; this panel takes no service name.
        /// </summary>
        [Parameter] public Uri Uri { get; set; }
        [Parameter] public string Details { get; set; }

        [Inject] private IStringLocalizer<ConfigLocalization> L { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "alert alert-danger");
            builder.AddAttribute(2, "role", "alert");
            builder.OpenElement(3, "h4");
            builder.AddAttribute(4, "class", "alert-heading");
            builder.AddContent(5, L["Invalid Host"].Value);
            builder.CloseElement();
            builder.AddMarkupContent(6, "\n    ");
            builder.OpenElement(7, "p");
            // Must be non-null, because its host is read here.
            builder.AddContent(8, L["Failed due to an invalid host name: {0}", Uri.Host].Value);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(9, "\n");

            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "flex-grow-1 flex-shrink-1 overflow-auto");
            // The caller passes the text of the exception thrown by the DNS lookup. It is inserted
            // as text, and pre keeps its line breaks.
            builder.OpenElement(12, "pre");
            builder.AddAttribute(13, "class", "exception-display");
            builder.AddContent(14, Details);
            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
