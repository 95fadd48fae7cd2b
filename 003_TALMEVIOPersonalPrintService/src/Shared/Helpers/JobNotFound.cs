using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;

namespace TALMEVIO.PersonalPrint.Service.Shared.Helpers;

/// <summary>
/// Notice for a prompt whose job is no longer in the job cache. It names the job by its route
/// values and has a single Close button.
/// </summary>
public class JobNotFound : ComponentBase
{
    [Parameter] public string? Bucket { get; set; }

    [Parameter] public string? Printer { get; set; }

    [Parameter] public string? JobId { get; set; }

    [Parameter] public EventCallback OnCancel { get; set; }

    [Inject] private IStringLocalizer<Localization> L { get; set; } = default!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "id", "job-not-found");
        builder.AddAttribute(2, "class", "mt-3 d-flex flex-column flex-grow-1 overflow-hidden");

        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "alert alert-warning d-flex flex-column");
        builder.AddAttribute(5, "role", "alert");
        builder.OpenElement(6, "h4");
        builder.AddContent(7, L["Job Not Found"].Value);
        builder.CloseElement();
        builder.OpenElement(8, "p");
        builder.AddContent(9, L["The print job could not be found. It may already have been printed or canceled."].Value);
        builder.CloseElement();
        builder.OpenElement(10, "small");
        builder.AddContent(11, L["Printer"].Value + ": " + Printer + ", " + L["Job"].Value + ": " + JobId + " (" + Bucket + ")");
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(12, "div");
        builder.AddAttribute(13, "class", "flex-grow-0 flex-shrink-0 d-flex flex-row mt-auto my-3");
        builder.OpenElement(14, "button");
        builder.AddAttribute(15, "class", "btn btn-primary btn-block");
        builder.AddAttribute(16, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CancelAsync));
        builder.AddContent(17, L["Close"].Value);
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
    }

    private async Task CancelAsync()
    {
        await OnCancel.InvokeAsync();
    }
}
