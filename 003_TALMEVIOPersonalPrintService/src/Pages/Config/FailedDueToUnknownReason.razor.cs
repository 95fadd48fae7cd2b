#nullable disable

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using System;

namespace TALMEVIO.PersonalPrint.Service.Pages.Config
{
    public partial class FailedDueToUnknownReason : ComponentBase
    {
        /// <summary>
        /// Must be non-null, because ToString is called on it.
        /// </summary>
        [Parameter] public Uri Uri { get; set; }
        [Parameter] public string ServiceName { get; set; }
        [Parameter] public string Details { get; set; }

        [Inject] private IStringLocalizer<ConfigLocalization> L { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "alert alert-danger");
            builder.AddAttribute(2, "role", "alert");
            builder.OpenElement(3, "h4");
            builder.AddAttribute(4, "class", "alert-heading");
            builder.AddContent(5, L["Connection Failed"].Value);
            builder.CloseElement();
            builder.AddMarkupContent(6, "\n    ");
            builder.OpenElement(7, "p");
            // The whole URL is shown, not just host and port, since the cause is unknown.
            // Uri.ToString() prints it in normalised form.
            builder.AddContent(8, L["Failed to connect to {0} via {1} due to an unknown error.", ServiceName, Uri.ToString()].Value);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(9, "\n");

            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "flex-grow-1 flex-shrink-1 overflow-auto");
            // Details is the caller's exception text, inserted as plain text. pre keeps the stack
            // trace line breaks.
            builder.OpenElement(12, "pre");
            builder.AddAttribute(13, "class", "exception-display");
            builder.AddContent(14, Details);
            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
