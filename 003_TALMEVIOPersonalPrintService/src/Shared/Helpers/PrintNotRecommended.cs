using System.Threading.Tasks;
using TALMEVIO.PersonalPrint.Service.Models.Print;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;

namespace TALMEVIO.PersonalPrint.Service.Shared.Helpers;

/// <summary>
/// Notice that a policy advises against printing the job while letting the user override it. It
/// shows the rule's name and description, and offers print (labelled by the caller) and cancel.
/// </summary>
public class PrintNotRecommended : ComponentBase
{
    [Parameter] public ManagedJob Job { get; set; } = default!;

    [Parameter] public string PrintButtonText { get; set; } = default!;

    [Parameter] public EventCallback OnPrint { get; set; }

    [Parameter] public EventCallback OnCancel { get; set; }

    [Inject] private IStringLocalizer<Localization> L { get; set; } = default!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Null-conditional, so a job without a do-not-print action leaves the rule texts empty.
        var doNotPrint = Job?.PolicyAppliedRules?.Actions?.DoNotPrint;

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "id", "print-not-recommended");
        builder.AddAttribute(2, "class", "mt-3 d-flex flex-column flex-grow-1 overflow-hidden");

        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "d-flex flex-row align-items-center flex-grow-0 flex-shrink-0");
        builder.AddMarkupContent(5, "<i class=\"policy-icon mr-3\"></i>");
        builder.OpenElement(6, "div");
        builder.AddAttribute(7, "class", "d-flex flex-column flex-grow-1 flex-shrink-1");
        builder.OpenElement(8, "h3");
        builder.AddContent(9, L["Print Policy"].Value);
        builder.CloseElement();
        builder.OpenElement(10, "span");
        builder.AddContent(11, L["Printing this job is not recommended."].Value);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(12, "div");
        builder.AddAttribute(13, "class", "d-flex flex-column flex-grow-1 flex-shrink-1 mt-3 overflow-auto surface-2 feature-item");
        builder.OpenElement(14, "h4");
        builder.AddAttribute(15, "class", "surface-3 feature-item");
        builder.AddContent(16, doNotPrint?.SourceRule);
        builder.CloseElement();
        builder.OpenElement(17, "p");
        builder.AddAttribute(18, "class", "m-2 preserve-whitespace");
        builder.AddContent(19, doNotPrint?.SourceRuleDescription);
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(20, "div");
        builder.AddAttribute(21, "class", "flex-grow-0 flex-shrink-0 d-flex flex-row my-3");
        builder.OpenElement(22, "button");
        builder.AddAttribute(23, "class", "btn btn-primary flex-grow-1 mr-2");
        builder.AddAttribute(24, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, PrintAsync));
        builder.AddContent(25, PrintButtonText);
        builder.CloseElement();
        builder.OpenElement(26, "button");
        builder.AddAttribute(27, "class", "btn btn-secondary flex-grow-1");
        builder.AddAttribute(28, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CancelAsync));
        builder.AddContent(29, L["Cancel"].Value);
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
    }

    private async Task PrintAsync()
    {
        await OnPrint.InvokeAsync();
    }

    private async Task CancelAsync()
    {
        await OnCancel.InvokeAsync();
    }
}
