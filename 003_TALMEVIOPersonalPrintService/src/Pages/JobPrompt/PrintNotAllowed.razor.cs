/*
 * Tells the user that a policy blocked the job. It shows the blocking rule's name and description
 * with a single OK button that invokes OnDismiss. OnInitialized reads both texts from the job's
 * DoNotPrint action. Any null step in that chain leaves them null, which renders as an empty
 * heading and paragraph.
 */
using System.Threading.Tasks;
using TALMEVIO.PersonalPrint.Service.Models.Print;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;

namespace TALMEVIO.PersonalPrint.Service.Pages.JobPrompt;

public class PrintNotAllowed : ComponentBase
{
    /// <summary>
    /// Must be non-null before initialization, since only the members after Job are
    /// null-conditional.
    /// </summary>
    [Parameter] public ManagedJob Job { get; set; }
    /// <summary>
    /// Not a component parameter. It is filled in OnInitialized from the DoNotPrint action's source
    /// rule.
    /// </summary>
    public string Rule { get; set; }

    public string RuleDescription { get; set; }

    [Parameter] public EventCallback OnDismiss { get; set; }

    [Inject] private IStringLocalizer<Localization> L { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "id", "print-not-allowed");
        builder.AddAttribute(2, "class", "mt-3 d-flex flex-column flex-grow-1 overflow-hidden");

        // Header
        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "flex-grow-0 flex-shrink-0");
        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "d-flex flex-row align-items-center");
        builder.AddMarkupContent(7, "<i class=\"policy-icon mr-3\"></i>\n            ");
        builder.OpenElement(8, "div");
        builder.AddAttribute(9, "class", "d-flex flex-column flex-grow-1 flex-shrink-1");
        builder.OpenElement(10, "h3");
        builder.AddContent(11, L["Print Policy"].Value);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        // Rule details
        builder.AddMarkupContent(12, "\n\n    ");
        builder.OpenElement(13, "div");
        builder.AddAttribute(14, "class", "d-flex flex-column flex-grow-1 flex-shrink-1 mt-3 overflow-auto surface-2 feature-item");
        builder.OpenElement(15, "h4");
        builder.AddAttribute(16, "class", "surface-3 feature-item");
        // Rule name and description are rendered as they come from the policy result, without
        // going through the localizer.
        builder.AddContent(17, Rule);
        builder.CloseElement();
        builder.AddMarkupContent(18, "\n        ");
        builder.OpenElement(19, "p");
        builder.AddAttribute(20, "class", "m-2 preserve-whitespace");
        // preserve-whitespace keeps line breaks in multi-line rule descriptions.
        builder.AddContent(21, RuleDescription);
        builder.CloseElement();
        builder.CloseElement();

        // Button
        builder.AddMarkupContent(22, "\n\n    ");
        builder.OpenElement(23, "div");
        builder.AddAttribute(24, "class", "flex-grow-0 flex-shrink-0 d-flex flex-row my-3");
        builder.OpenElement(25, "button");
        builder.AddAttribute(26, "class", "btn btn-primary btn-block");
        builder.AddAttribute(27, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, DismissAsync));
        builder.AddContent(28, L["OK"].Value);
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
    }

    protected override void OnInitialized()
    {
        base.OnInitialized();
        // Null-conditional access turns a job without policy results or without a DoNotPrint
        // action into null text rather than an exception.
        Rule = Job.PolicyAppliedRules?.Actions?.DoNotPrint?.SourceRule;
        RuleDescription = Job.PolicyAppliedRules?.Actions?.DoNotPrint?.SourceRuleDescription;
    }

    /// <summary>
    /// OK only notifies the parent; closing the prompt is left to the OnDismiss handler.
    /// </summary>
    private async Task DismissAsync()
    {
        await OnDismiss.InvokeAsync();
    }
}
