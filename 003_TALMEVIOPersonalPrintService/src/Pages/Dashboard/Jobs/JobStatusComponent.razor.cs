/*
 * Renders three checkboxes that map onto flags of a JobStatusFilter value and reports the combined
 * filter to the parent through OnJobStatusChanged. The current value lives in
 * _lastSignaledJobStatusFilter. It is restored from session data on initialization, with
 * QueuedJobs plus FailureGeneric as the default, and each checkbox's Checked state is read from
 * it. Clicking a checkbox toggles its one flag, and the result is saved to the session and raised
 * only when it differs from the stored value.
 */
using TALMEVIO.PersonalPrint.Service.Models.Print;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;

namespace TALMEVIO.PersonalPrint.Service.Pages.Dashboard.Jobs;

public class JobStatusComponent : ComponentBase
{
    const string SaveKey = "JobStatusComponent.SelectedStatus";

    [Inject]
    IStringLocalizer<Localization> L { get; set; } = default!;

    /// <summary>
    /// Same default as LoadStatus, used until OnInitialized replaces it with the saved value.
    /// </summary>
    private JobStatusFilter _lastSignaledJobStatusFilter = JobStatusFilter.QueuedJobs | JobStatusFilter.FailureGeneric;

    [Parameter]
    public EventCallback<JobStatusFilter> OnJobStatusChanged { get; set; }

    public static JobStatusFilter LoadStatus()
    {
        return SessionData.LoadEnum<JobStatusFilter>(SaveKey, JobStatusFilter.QueuedJobs | JobStatusFilter.FailureGeneric, SessionDataLoadOptions.DoNotRemoveValue);
    }

    protected override void OnInitialized()
    {
        _lastSignaledJobStatusFilter = LoadStatus();
        base.OnInitialized();
    }

    #region Rendering
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "id", "job-status");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "d-flex flex-row feature-header");
        builder.OpenElement(4, "h1");
        builder.AddContent(5, L["Job Status"].Value);
        builder.CloseElement();
        builder.CloseElement();

        builder.AddMarkupContent(6, "\n    ");

        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "class", "feature-section");

        builder.OpenComponent<Shared.CheckboxComponent>(9);
        // Each checkbox passes its own fixed flag to the handler. The change event's arguments,
        // including the state the checkbox reports, are ignored, so the flag is toggled relative
        // to the stored value rather than set.
        builder.AddComponentParameter(10, "OnChange", EventCallback.Factory.Create<ChangeEventArgs>(this, () => OnSelectionChangedAsync(JobStatusFilter.QueuedJobs)));
        builder.AddComponentParameter(11, "IconName", "queued-job");
        builder.AddComponentParameter(12, "Id", "status-queued-jobs");
        // Label and tooltip texts are passed as literals, unlike the header, which goes through
        // the localizer.
        builder.AddComponentParameter(13, "Label", "Queued Jobs");
        builder.AddComponentParameter(14, "Tooltip", "View jobs that have not yet been printed.");
        builder.AddComponentParameter(15, "Checked", _lastSignaledJobStatusFilter.HasFlag(JobStatusFilter.QueuedJobs));
        builder.CloseComponent();

        builder.AddMarkupContent(16, "\n        ");

        builder.OpenComponent<Shared.CheckboxComponent>(17);
        // The Retained Jobs box maps to the Success flag.
        builder.AddComponentParameter(18, "OnChange", EventCallback.Factory.Create<ChangeEventArgs>(this, () => OnSelectionChangedAsync(JobStatusFilter.Success)));
        builder.AddComponentParameter(19, "IconName", "retained-job");
        builder.AddComponentParameter(20, "Id", "status-retained-jobs");
        builder.AddComponentParameter(21, "Label", "Retained Jobs");
        builder.AddComponentParameter(22, "Tooltip", "View printed jobs that are retained on the server.");
        builder.AddComponentParameter(23, "Checked", _lastSignaledJobStatusFilter.HasFlag(JobStatusFilter.Success));
        builder.CloseComponent();

        builder.AddMarkupContent(24, "\n        ");

        builder.OpenComponent<Shared.CheckboxComponent>(25);
        builder.AddComponentParameter(26, "OnChange", EventCallback.Factory.Create<ChangeEventArgs>(this, () => OnSelectionChangedAsync(JobStatusFilter.FailureGeneric)));
        builder.AddComponentParameter(27, "IconName", "failed-job");
        builder.AddComponentParameter(28, "Id", "status-failed-jobs");
        builder.AddComponentParameter(29, "Label", "Failed Jobs");
        builder.AddComponentParameter(30, "Tooltip", "View jobs in an error state.");
        builder.AddComponentParameter(31, "Checked", _lastSignaledJobStatusFilter.HasFlag(JobStatusFilter.FailureGeneric));
        builder.CloseComponent();

        builder.CloseElement();

        builder.CloseElement();
    }
    #endregion

    #region Handlers
    async Task OnSelectionChangedAsync(JobStatusFilter filterChanged)
    {
        // The new state is changed via xor operation, since we only want to change one status at a time
        var newState = _lastSignaledJobStatusFilter ^ filterChanged;
        await this.SignalIfChanged(newState);
    }
    #endregion

    #region Signaling
    private async Task SignalIfChanged(JobStatusFilter currentState)
    {
        var previous = _lastSignaledJobStatusFilter;
        var current = currentState;
        if (previous != current)
        {
            // The field is updated before saving and raising the event, so the next render's
            // Checked values and the next toggle both use the new state.
            this._lastSignaledJobStatusFilter = current;
            SessionData.Save(SaveKey, _lastSignaledJobStatusFilter.ToString());
            await OnJobStatusChanged.InvokeAsync(_lastSignaledJobStatusFilter);
        }
    }
    #endregion
}
