/*
 * Renders the print-policy prompt for a managed job. It lists the policy rules that matched, shows
 * one rule's description and matched conditions on demand, and offers three action checkboxes plus
 * Print and Cancel buttons, which only call the parent's callbacks. OnInitialized copies the job's
 * monochrome, duplex and economode actions into fields and fills in empty rule descriptions. It
 * builds a JobCosts only when both cost tables exist and the consumable costs are not all zero.
 * Each checkbox change reruns CalculateCosts from the current action values and rewrites the
 * header cost text, which is green only while every present action is on.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TALMEVIO.Policy.Costs;
using TALMEVIO.PersonalPrint.Service.Models.Print;
using TALMEVIO.PersonalPrint.Service.Models.Print.Policy;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;

namespace TALMEVIO.PersonalPrint.Service.Pages.JobPrompt;

public class PolicyActionsOptOut : ComponentBase
{
    /// <summary>
    /// Must be set before the component initializes, because OnInitialized and BuildRenderTree read
    /// Job.PolicyAppliedRules without null checks.
    /// </summary>
    [Parameter] public ManagedJob Job { get; set; }

    [Parameter] public EventCallback OnPrint { get; set; }

    [Parameter] public EventCallback OnCancel { get; set; }

    /// <summary>
    /// Passed through the localizer when rendered, so the default and any supplied text act as
    /// localization keys.
    /// </summary>
    [Parameter] public string PrintButtonText { get; set; } = "Print";

    /// <summary>
    /// These three actions may be null when the job's policy result has no such action. A null
    /// action counts as applied in AllActionsApplied but as switched off when costs are calculated.
    /// </summary>
    private PolicyAction MonochromeAction { get; set; }

    private PolicyAction DuplexAction { get; set; }

    private PolicyAction EconomodeAction { get; set; }

    /// <summary>
    /// Null means list view, showing every rule with a "Why?" link. Otherwise it holds one of the
    /// job's own rule objects, matched by reference, and the detail view is shown.
    /// </summary>
    private PolicyRule SelectedRule { get; set; }

    /// <summary>
    /// Display strings for the selected rule's matched conditions, rebuilt by DisplayRule and
    /// rendered only while a rule is selected.
    /// </summary>
    private List<string> SelectedRuleConditions { get; set; } = new();

    /// <summary>
    /// Header cost text. It stays null or empty when no cost data exists, the result is NaN, or the
    /// calculation throws.
    /// </summary>
    private string Cost { get; set; }

    /// <summary>
    /// Remains null unless OnInitialized found both cost tables with a non-zero consumable total.
    /// CalculateCosts then shows nothing.
    /// </summary>
    private JobCosts Costs { get; set; }

    [Inject] private ILogger<PolicyActionsOptOut> Logger { get; set; }

    [Inject] private IStringLocalizer<Localization> L { get; set; }

    /// <summary>
    /// True when each action is absent or set. For example, Monochrome on, Duplex null and
    /// Economode off gives false, so the cost is shown with text-danger.
    /// </summary>
    private bool AllActionsApplied => (MonochromeAction == null || MonochromeAction.Value) && (DuplexAction == null || DuplexAction.Value) &&
                                      (EconomodeAction == null || EconomodeAction.Value);

    /// <summary>
    /// Sequence numbers are fixed per call site, so rows emitted inside the rule loop reuse the
    /// same numbers on every pass.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "id", "print-policy-opt-out");
        builder.AddAttribute(2, "class", "mt-3 d-flex flex-column flex-grow-1 overflow-hidden");

        // Header with title and cost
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
        builder.AddMarkupContent(12, "\n            ");
        builder.OpenElement(13, "div");
        // Colour reflects whether the user kept all policy actions, not the size of the cost.
        builder.AddAttribute(14, "class", "policy-cost " + (AllActionsApplied ? "text-success" : "text-danger"));
        builder.AddContent(15, Cost);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.AddMarkupContent(16, "\n    ");
        builder.OpenElement(17, "p");
        builder.AddAttribute(18, "class", "my-2 annotation");
        builder.AddContent(19, L["The following policies apply to your print request:"].Value);
        builder.CloseElement();

        // Applied rules
        builder.AddMarkupContent(20, "\n    ");
        builder.OpenElement(21, "div");
        builder.AddAttribute(22, "class", "flex-grow-1 flex-shrink-1 border rounded surface-2 feature-section overflow-auto");
        foreach (var r in Job.PolicyAppliedRules.Rules)
        {
            // In detail view every rule except the selected one is skipped, so only its row
            // remains above the description.
            if (SelectedRule != null && !ReferenceEquals(r, SelectedRule)) continue;

            builder.OpenElement(23, "ul");
            builder.AddAttribute(24, "class", "m-1 selectable feature-item surface-3");
            builder.OpenElement(25, "li");
            builder.AddAttribute(26, "class", "d-flex flex-row");
            // List view shows the name with a "Why?" link. Detail view shows the name in bold with
            // a "Back" link that clears the selection.
            if (SelectedRule == null)
            {
                builder.OpenElement(27, "div");
                builder.AddAttribute(28, "class", "flex-grow-1 flex-shrink-1");
                builder.AddContent(29, r.Name);
                builder.CloseElement();
                builder.AddMarkupContent(30, "\n                            ");
                builder.OpenElement(31, "div");
                builder.OpenElement(32, "a");
                builder.AddAttribute(33, "href", "");
                // The lambda captures the loop variable r. A C# foreach gives each iteration its
                // own variable, so each link opens its own rule.
                builder.AddAttribute(34, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => DisplayRule(r)));
                // Preventing the default stops the empty href from navigating, so only the
                // callback runs.
                builder.AddEventPreventDefaultAttribute(35, "onclick", true);
                builder.AddContent(36, L["Why?"].Value);
                builder.CloseElement();
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(37, "div");
                builder.AddAttribute(38, "class", "flex-grow-1 flex-shrink-1 font-weight-bold");
                builder.AddContent(39, r.Name);
                builder.CloseElement();
                builder.AddMarkupContent(40, "\n                            ");
                builder.OpenElement(41, "div");
                builder.OpenElement(42, "a");
                builder.AddAttribute(43, "href", "");
                builder.AddAttribute(44, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, DeselectRule));
                builder.AddEventPreventDefaultAttribute(45, "onclick", true);
                builder.AddContent(46, L["Back"].Value);
                builder.CloseElement();
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();
        }

        if (SelectedRule != null)
        {
            builder.OpenElement(47, "div");
            builder.AddAttribute(48, "class", "d-flex flex-column m-1 mt-2");
            // The paragraph is left out for an empty description. pre-line keeps any line breaks
            // written into the description.
            if (!string.IsNullOrEmpty(SelectedRule.Description))
            {
                builder.OpenElement(49, "p");
                builder.AddAttribute(50, "class", "mx-2");
                builder.AddAttribute(51, "style", "white-space: pre-line");
                builder.AddContent(52, SelectedRule.Description);
                builder.CloseElement();
            }

            builder.OpenElement(53, "p");
            builder.AddAttribute(54, "class", "mx-2 annotation");
            builder.AddContent(55, L["This policy was applied because your print request met the following conditions:"].Value);
            builder.CloseElement();
            builder.AddMarkupContent(56, "\n                ");
            builder.OpenElement(57, "ul");
            builder.AddAttribute(58, "class", "policy-conditions mx-2");
            // An empty list still shows the explanatory paragraph above, with no items under it.
            foreach (var condition in SelectedRuleConditions)
            {
                builder.OpenElement(59, "li");
                builder.AddContent(60, condition);
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();
        }

        builder.CloseElement();

        // Actions
        builder.AddMarkupContent(61, "\n    ");
        builder.OpenElement(62, "p");
        builder.AddAttribute(63, "class", "my-2 annotation");
        builder.AddContent(64, L["As a result, the actions selected below will apply:"].Value);
        builder.CloseElement();
        builder.AddMarkupContent(65, "\n    ");
        builder.OpenElement(66, "div");
        builder.AddAttribute(67, "class", "container");
        builder.OpenElement(68, "div");
        builder.AddAttribute(69, "class", "row");

        // All three checkboxes report to the same handler, which recomputes from all three fields
        // rather than from the action it receives.
        builder.OpenComponent<PolicyActionCheckbox>(70);
        builder.AddComponentParameter(71, "Name", "Monochrome");
        builder.AddComponentParameter(72, "Action", MonochromeAction);
        builder.AddComponentParameter(73, "OnValueChange", EventCallback.Factory.Create<PolicyAction>(this, ActionValueChanged));
        builder.CloseComponent();
        builder.AddMarkupContent(74, "\n            ");

        builder.OpenComponent<PolicyActionCheckbox>(75);
        builder.AddComponentParameter(76, "Name", "Duplex");
        builder.AddComponentParameter(77, "Action", DuplexAction);
        builder.AddComponentParameter(78, "OnValueChange", EventCallback.Factory.Create<PolicyAction>(this, ActionValueChanged));
        builder.CloseComponent();
        builder.AddMarkupContent(79, "\n            ");

        builder.OpenComponent<PolicyActionCheckbox>(80);
        builder.AddComponentParameter(81, "Name", "Economode");
        builder.AddComponentParameter(82, "Action", EconomodeAction);
        builder.AddComponentParameter(83, "OnValueChange", EventCallback.Factory.Create<PolicyAction>(this, ActionValueChanged));
        builder.CloseComponent();

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        // Buttons
        builder.AddMarkupContent(84, "\n");
        builder.OpenElement(85, "div");
        builder.AddAttribute(86, "class", "d-flex flex-row my-3");
        builder.OpenElement(87, "button");
        builder.AddAttribute(88, "class", "btn btn-primary btn-block flex-grow-1 flex-shrink-1 mr-2 my-1");
        builder.AddAttribute(89, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, PrintAsync));
        builder.AddContent(90, L[PrintButtonText].Value);
        builder.CloseElement();
        builder.AddMarkupContent(91, "\n    ");
        builder.OpenElement(92, "button");
        builder.AddAttribute(93, "class", "btn btn-danger btn-block flex-grow-1 flex-shrink-1 ml-2 my-1");
        builder.AddAttribute(94, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CancelAsync));
        builder.AddContent(95, L["Cancel"].Value);
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Runs once before the first render; the action fields and Costs set here feed every later
    /// render.
    /// </summary>
    protected override void OnInitialized()
    {
        base.OnInitialized();
        var actions = Job.PolicyAppliedRules.Actions;
        MonochromeAction = actions.Monochrome;
        DuplexAction = actions.Duplex;
        EconomodeAction = actions.Economode;

        foreach (var rule in Job.PolicyAppliedRules.Rules)
        {
            // The placeholder is written into the job's rule objects themselves, so it stays on
            // those objects after this component is gone.
            if (string.IsNullOrEmpty(rule.Description)) rule.Description = L["There is no detailed description available for this policy."];
        }

        // Both cost tables are required; if either is missing, Costs stays null and the header
        // shows no cost.
        if (Job.PaperSizeCosts != null && Job.ConsumableCosts != null)
        {
            var paperSizeCosts = Job.PaperSizeCosts.ToPaperSizeCosts();
            var printerComnsumableCosts = Job.ConsumableCosts.ToPrinterConsumableCosts();
            // The four consumable costs are summed against a small threshold. If all four are
            // zero, the job is treated as having no cost data and no JobCosts is built.
            if ((printerComnsumableCosts.MonochromeCost + printerComnsumableCosts.ColorCost + printerComnsumableCosts.MonochromeEconomodeCost + printerComnsumableCosts.ColorEconomodeCost) > 0.00001)
            {
                // Currency falls back to "USD". The options already enabled come from the job's
                // own settings, with a non-colour job counting as monochrome.
                Costs = new JobCosts
                {
                    Currency = Job.CostCurrency ?? "USD",
                    PrinterConsumableCosts = Job.ConsumableCosts.ToPrinterConsumableCosts(),
                    PaperSizeCosts = Job.PaperSizeCosts.ToPaperSizeCosts(),
                    Pages = Job.Pages,
                    Copies = Job.Copies,
                    CanCalculate = true,
                    OptionsAlreadyEnabled = GetCostOpts(!Job.IsColor, Job.IsDuplex, Job.IsEconomode)
                };
                // Computes the initial cost from the actions as the policy set them, before the
                // user changes anything.
                CalculateCosts();
            }
        }
    }

    /// <summary>
    /// Only forwards to the parent; with no OnPrint delegate bound, InvokeAsync completes without
    /// doing anything.
    /// </summary>
    private async Task PrintAsync() => await OnPrint.InvokeAsync();

    private async Task CancelAsync() => await OnCancel.InvokeAsync();

    /// <summary>
    /// Switches to detail view. Conditions are found by matching the rule's Name against each
    /// entry's RuleAlias, taking the first match. With no match the list is empty.
    /// </summary>
    private void DisplayRule(PolicyRule r)
    {
        SelectedRule = r;

        var matchedConditions = Job.PolicyAppliedRules.MatchedConditions.FirstOrDefault(mc => mc.RuleAlias == r.Name)?.MatchedConditions ?? new List<PolicyCondition>();
        SelectedRuleConditions = matchedConditions.Select(c => c.ToCondition().ToString()).ToList();

        // Called explicitly so the view switches at once after the selection changes.
        StateHasChanged();
    }

    private void DeselectRule()
    {
        SelectedRule = null;
        StateHasChanged();
    }

    /// <summary>
    /// The argument is ignored; the cost is recomputed from the current values of all three action
    /// fields.
    /// </summary>
    private void ActionValueChanged(PolicyAction action)
    {
        CalculateCosts();
        StateHasChanged();
    }

    /// <summary>
    /// Turns the current checkbox state into display text. The text is in CO₂ when the currency
    /// starts with "CO2", formatted by currency symbol when the currency differs from the UI
    /// region's, and otherwise in the current culture's currency format.
    /// </summary>
    private void CalculateCosts()
    {
        if (Costs == null || !Costs.CanCalculate)
        {
            Cost = string.Empty;
            return;
        }

        try
        {
            // A missing action counts as not selected.
            var opts = GetCostOpts(MonochromeAction?.Value ?? false, DuplexAction?.Value ?? false, EconomodeAction?.Value ?? false);

            var cost = Costs.CalculateCost(opts);
            if (double.IsNaN(cost)) Cost = string.Empty;
            else if (Costs.Currency.StartsWith("CO2"))
            {
                // Splitting at the first hyphen only keeps any further hyphens in the unit. For
                // example, "CO2-kg" with cost 1.23456 gives "1.235 kg CO₂", and plain "CO2" gives
                // "1.235 CO₂".
                var parts = Costs.Currency.Split("-", 2);
                Cost = parts.Length > 1 ? $"{cost:0.###} {parts[1]} CO₂" : $"{cost:0.###} CO₂";
            }
            else if (IsAlternateCurrencySpecified()) Cost = CurrencyFormatter.FormatByISOCurrencySumbol(cost, Costs.Currency);
            else Cost = $"{cost:C}";
        }
        catch (Exception e)
        {
            // Any calculation or formatting error blanks the cost rather than failing the render;
            // the exception is logged.
            Cost = string.Empty;
            Logger.LogError(e, "Failed to calculate job costs");
        }
    }

    /// <summary>
    /// Returns true when the job's currency differs from the current UI region's ISO currency
    /// symbol, compared case-insensitively. For example, "usd" under en-US gives false, so the
    /// value is shown with the "C" format.
    /// </summary>
    private bool IsAlternateCurrencySpecified()
    {
        if (string.IsNullOrEmpty(Costs.Currency)) return false;
        // 0x007F is the invariant culture's LCID, which has no region, so any non-empty currency
        // is treated as alternate.
        if (System.Globalization.CultureInfo.CurrentUICulture.LCID == 0x007F) return true;
        try
        {
            // RegionInfo throws for cultures it cannot map to a region. The catch treats that case
            // as an alternate currency too.
            var uiCultureInfo = new System.Globalization.RegionInfo(System.Globalization.CultureInfo.CurrentUICulture.LCID);
            return !Costs.Currency.Equals(uiCultureInfo.ISOCurrencySymbol, StringComparison.OrdinalIgnoreCase);
        }
        catch (Exception)
        {
            return true;
        }
    }

    /// <summary>
    /// Combines the three flags into one value. For example, (true, false, true) gives Monochrome |
    /// Economode, and all false gives None.
    /// </summary>
    private static JobCosts.SelectedOptions GetCostOpts(bool monochrome, bool duplex, bool economode)
    {
        var result = JobCosts.SelectedOptions.None;
        if (monochrome) result |= JobCosts.SelectedOptions.Monochrome;
        if (duplex) result |= JobCosts.SelectedOptions.Duplex;
        if (economode) result |= JobCosts.SelectedOptions.Economode;
        return result;
    }
}
