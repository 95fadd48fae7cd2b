#nullable disable

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using System;
using System.Net.Sockets;
using System.Text.Json;

namespace TALMEVIO.PersonalPrint.Service.Pages.Config
{
    public partial class FailedDueToCommunication : ComponentBase
    {
        /// <summary>
        /// Must be non-null, because its host and port go into the message.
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
            builder.AddContent(8, L["Failed due to a communication error with {0}. Please verify that port {1} is open on {2}.", ServiceName, Uri.Port, Uri.Host].Value);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(9, "\n");

            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "flex-grow-1 flex-shrink-1 overflow-auto");
            // Details is the full exception text. It is inserted as text, not markup, and pre
            // keeps its line breaks.
            builder.OpenElement(12, "pre");
            builder.AddAttribute(13, "class", "exception-display");
            builder.AddContent(14, Details);
            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
