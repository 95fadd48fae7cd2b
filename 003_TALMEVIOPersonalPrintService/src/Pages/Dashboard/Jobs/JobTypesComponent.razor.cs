/*
 * Renders a single checkbox that toggles the OnlyDelegateJobs flag of a JobTypes value and reports
 * the new value to the parent through OnJobTypesChanged. The value is kept in
 * _lastSignaledJobTypes and restored from session data on initialization. It is saved back and
 * raised only when a toggle actually changes it.
 */
using TALMEVIO.PersonalPrint.Service.Models.Print;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;

namespace TALMEVIO.PersonalPrint.Service.Pages.Dashboard.Jobs;

public class JobTypesComponent : ComponentBase
{
    const string SaveKey = "JobTypesComponent.JobTypes";

    [Inject]
    IStringLocalizer<Localization> L { get; set; } = default!;

    private JobTypes _lastSignaledJobTypes = JobTypes.AllJobs;

    [Parameter]
    public EventCallback<JobTypes> OnJobTypesChanged { get; set; }

    /// <summary>
    /// Reads the saved value without removing it. A missing or empty entry, or one that
    /// Enum.TryParse rejects, yields AllJobs.
    /// </summary>
    public static JobTypes LoadTypes()
    {
        var result = JobTypes.AllJobs;

        var saved = SessionData.Load(SaveKey, SessionDataLoadOptions.DoNotRemoveValue);
        if (!string.IsNullOrEmpty(saved))
        {
            if (Enum.TryParse(saved, out JobTypes types))
            {
                result = types;
            }
        }
        return result;
    }

    protected override void OnInitialized()
    {
        // Loading in OnInitialized means the first render already shows the saved checkbox state.
        _lastSignaledJobTypes = LoadTypes();
        base.OnInitialized();
    }

    #region Rendering
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "id", "job-types");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "d-flex flex-row feature-header");
        builder.OpenElement(4, "h1");
        builder.AddContent(5, L["Job Types"].Value);
        builder.CloseElement();
        builder.CloseElement();

        builder.AddMarkupContent(6, "\n    ");

        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "class", "feature-section");

        builder.OpenComponent<Shared.CheckboxComponent>(9);
        // The event arguments are discarded: the handler always flips OnlyDelegateJobs relative to
        // the stored value, and Checked is derived from that value on the next render.
        builder.AddComponentParameter(10, "OnChange", EventCallback.Factory.Create<ChangeEventArgs>(this, (ChangeEventArgs eventArgs) => OnJobTypesChangedAsync(JobTypes.OnlyDelegateJobs)));
        builder.AddComponentParameter(11, "IconName", "delegated-job");
        builder.AddComponentParameter(12, "Id", "type-delegated-jobs");
        builder.AddComponentParameter(13, "Label", "Only Delegated Jobs");
        builder.AddComponentParameter(14, "Tooltip", "Only display jobs that have been created by someone else and delegated to me for release at a device via Secure Print.");
        builder.AddComponentParameter(15, "Checked", _lastSignaledJobTypes.HasFlag(JobTypes.OnlyDelegateJobs));
        builder.CloseComponent();

        builder.CloseElement();

        builder.CloseElement();
    }
    #endregion

    #region Handlers
    async Task OnJobTypesChangedAsync(JobTypes typeChanged)
    {
        // The new state is changed via xor operation, since we only want to change one status at a time
        var newState = _lastSignaledJobTypes ^ typeChanged;
        await this.SignalIfChanged(newState);
    }
    #endregion

    #region Signaling
    private async Task SignalIfChanged(JobTypes currentState)
    {
        var previous = _lastSignaledJobTypes;
        var current = currentState;
        if (previous != current)
        {
            // Saved in the enum's ToString form, which LoadTypes parses back on the next
            // initialization.
            this._lastSignaledJobTypes = current;
            SessionData.Save(SaveKey, _lastSignaledJobTypes.ToString());
            await OnJobTypesChanged.InvokeAsync(_lastSignaledJobTypes);
        }
    }
    #endregion
}
