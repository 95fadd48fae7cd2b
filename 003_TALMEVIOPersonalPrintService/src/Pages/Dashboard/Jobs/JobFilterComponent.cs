/*
 * Renders a "Job Filtering" header and three radio options (all jobs, secure print, direct print),
 * and keeps the chosen JobFilter in session data. On initialization the selection is read from the
 * session without removing the stored value, and each render marks the matching radio as checked.
 * When a radio reports a change, its value is parsed back into a JobFilter, saved under the same
 * key and passed to the parent through OnJobFilterChanged. LoadFilter is static and can be called
 * without a component instance.
 */
namespace TALMEVIO.PersonalPrint.Service.Pages.Dashboard.Jobs;

using TALMEVIO.PersonalPrint.Service.Models.Print;
using TALMEVIO.PersonalPrint.Service.Shared;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;

/// <summary>
/// Represents a component that provides a set of radio options for selecting a job filter.
/// </summary>
public class JobFilterComponent : ComponentBase
{
    /// <summary>
    /// Session key shared by LoadFilter and OnSelectionChangedAsync; both must use the same key for
    /// a saved choice to be restored.
    /// </summary>
    private const string SaveKey = "JobFilterComponent.SelectedFilter";
    private JobFilter _selectedFilter = JobFilter.AllJobs;

    [Inject]
    private IStringLocalizer<Localization> L { get; set; } = null!;

    /// <summary>
    /// Gets or sets a callback that is invoked when the job filter changes.
    /// </summary>
    [Parameter]
    public EventCallback<JobFilter> OnJobFilterChanged { get; set; }

    /// <summary>
    /// Loads the previously used <see cref="JobFilter"/>.
    /// </summary>
    /// <returns>The <see cref="JobFilter"/>.</returns>
    public static JobFilter LoadFilter() => SessionData.LoadEnum<JobFilter>(SaveKey, JobFilter.AllJobs, SessionDataLoadOptions.DoNotRemoveValue);

    /// <inheritdoc/>
    protected override void OnInitialized()
    {
        // Runs before the first render, so the initial Checked flags reflect the stored value;
        // AllJobs applies when nothing was saved.
        _selectedFilter = LoadFilter();
    }

    /// <inheritdoc/>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "id", "job-filter");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "d-flex flex-row feature-header");
        builder.OpenElement(4, "h1");
        builder.AddContent(5, L["Job Filtering"]);
        builder.CloseElement();
        builder.CloseElement();

        builder.AddMarkupContent(6, "\n    ");

        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "class", "feature-section");

        // Each option uses eight sequence numbers, from sequence to sequence+7, so the starts 9,
        // 18 and 27 leave 17 and 26 free for the markup between options. Adding a parameter means
        // shifting these numbers.
        AddFilterOption(builder, 9, "all-jobs", "filter-all-jobs", "All Jobs", "View all jobs in selected types.", JobFilter.AllJobs);
        builder.AddMarkupContent(17, "\n        ");
        AddFilterOption(builder, 18, "secureprint-job", "filter-pull-print-jobs", "Secure Print", "View only secure print jobs in selected types.", JobFilter.SecurePrint);
        builder.AddMarkupContent(26, "\n        ");
        AddFilterOption(builder, 27, "directprint-job", "filter-direct-print-jobs", "Direct Print", "View only direct print jobs in selected types.", JobFilter.DirectPrint);

        builder.CloseElement();
        builder.CloseElement();
    }

    private void AddFilterOption(RenderTreeBuilder builder, int sequence, string iconName, string id, string label, string tooltip, JobFilter filter)
    {
        builder.OpenComponent<RadioComponent>(sequence);
        builder.AddComponentParameter(sequence + 1, "OnChange", EventCallback.Factory.Create<ChangeEventArgs>(this, OnSelectionChangedAsync));
        builder.AddComponentParameter(sequence + 2, "IconName", iconName);
        builder.AddComponentParameter(sequence + 3, "Id", id);
        builder.AddComponentParameter(sequence + 4, "Label", label);
        builder.AddComponentParameter(sequence + 5, "Tooltip", tooltip);
        // Computed at render time, so once _selectedFilter changes, the next render moves the
        // check to the new option.
        builder.AddComponentParameter(sequence + 6, "Checked", _selectedFilter == filter);
        builder.AddComponentParameter(sequence + 7, "Value", filter.ToString());
        builder.CloseComponent();
    }

    private async Task OnSelectionChangedAsync(ChangeEventArgs arg)
    {
        // If parsing fails, selectedFilter holds the enum's zero value and is compared like any
        // other value.
        _ = Enum.TryParse(arg.Value!.ToString(), out JobFilter selectedFilter);
        // Only a real change saves and notifies; clicking the option that is already selected does
        // nothing.
        if (selectedFilter != _selectedFilter)
        {
            _selectedFilter = selectedFilter;

            // Store the selected filter in the session.
            SessionData.Save(SaveKey, _selectedFilter.ToString());

            // Notify the parent component about the change.
            await OnJobFilterChanged.InvokeAsync(_selectedFilter);
        }
    }
}
