/*
 * Shows one policy action as a checkbox whose state comes from Action. The checkbox is disabled
 * when there is no action or the policy forbids overriding it. A localized hint, built once,
 * either names the action or says which rule locks it. A change writes the new boolean into the
 * shared Action object and then passes that object to OnValueChange.
 */
using TALMEVIO.PersonalPrint.Service.Models.Print.Policy;
using Microsoft.Extensions.Localization;
using Microsoft.AspNetCore.Components;

namespace TALMEVIO.PersonalPrint.Service.Pages.JobPrompt;

public partial class PolicyActionCheckbox : ComponentBase
{
    [Inject] IStringLocalizer<Localization> L { get; set; }
    [Parameter] public string Name { get; set; }
    [Parameter] public PolicyAction Action { get; set; }
    [Parameter] public EventCallback<PolicyAction> OnValueChange { get; set; }

    private bool Value => Action?.Value ?? false;
    private bool IsDisabled => Action is null || !Action.UserCanOverride;
    private string Hint { get; set; }

    /// <summary>
    /// Hint is set only here, so a later change to the Action parameter keeps the old text; with a
    /// null Action the hint stays null.
    /// </summary>
    protected override void OnInitialized()
    {
        base.OnInitialized();
        if (Action is not null)
        {
            if (!Action.UserCanOverride)
            {
                Hint = string.Format(L["{0} cannot be disabled due to the \"{1}\" policy."], L[Name], Action.SourceRule);
            }
            else
            {
                Hint = L[Name];
            }
        }
    }
    private async Task ValueChangedAsync(ChangeEventArgs e)
    {
        if (Action is not null && Action.UserCanOverride)
        {
            Action.Value = Convert.ToBoolean(e.Value);
            await OnValueChange.InvokeAsync(Action);
        }
    }
}
