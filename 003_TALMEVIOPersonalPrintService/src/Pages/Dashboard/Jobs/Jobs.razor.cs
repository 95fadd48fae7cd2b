/*
 * Runs the print-jobs dashboard page and builds its guided tour. Changes from the child controls
 * (status, type, filter, source, sort and search) are passed to the display component, which
 * reloads the job list. The tour is a list of steps, each tied to an element by its selector, and
 * it is handed to DriverHelper through the JS runtime. It is rebuilt during initialization when
 * sorting is supported, after the first render, and whenever the job source count changes.
 */
using System.Linq.Expressions;
using TALMEVIO.PersonalPrint.Service.Models.Print;
using TALMEVIO.PersonalPrint.Service.Services.Capabilities;
using TALMEVIO.PersonalPrint.Service.Shared;
using Localization = TALMEVIO.PersonalPrint.Service.Localization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;

namespace TALMEVIO.PersonalPrint.Service.Pages.Dashboard.Jobs;

[Layout(typeof(DashboardSidebarLayout))]
[Route("/dashboard/jobs")]
public partial class Jobs : ComponentBase
{
    [Inject]
    private IPrintServerCapabilities ServerCapabilities { get; set; } = default!;
    [Inject]
    private IStringLocalizer<Localization> L { get; set; } = default!;
    [Inject]
    private IJSRuntime JSRuntime { get; set; } = default!;
    
    /// <summary>
    /// These references are null until assigned, which is why IsLoading and the job-source check
    /// read them with null-conditional access.
    /// </summary>
    private JobsDisplayComponent _jobsDisplayComponent = default!;
    private JobSourceComponent _jobSourceComponent = default!;

    private bool _sortingSupported = false;
    /// <summary>
    /// Set once a sort step has been added to the tour. OnInitializedAsync checks it before
    /// rebuilding.
    /// </summary>
    private bool _usedSortingInDriverSteps = false;

    public const string JobsSearchTextSaveKey = "Jobs.SearchText";
    
    /// <summary>
    /// Reports false until the display component exists.
    /// </summary>
    private bool IsLoading => _jobsDisplayComponent?.IsLoading ?? false;

    protected override async Task OnInitializedAsync()
    {
        // The server's answer decides whether the tour includes a sorting step.
        _sortingSupported = await ServerCapabilities.IsSupported("sortJobs");

        // The tour is built here so the sort step is available before the first render. The job
        // source component may still be null at this point, so the source step can be left out
        // until a later rebuild.
        if (_sortingSupported && !_usedSortingInDriverSteps)
        {
            await UpdateDriverStepsAsync();
        }
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender)
        {
            // By the first render the child components can be set, so the rebuild can check
            // whether the job source control is shown.
            await UpdateDriverStepsAsync();
        }
    }

    /// <summary>
    /// Only the search text field is validated. Text longer than 1024 characters, for example 1025,
    /// gets a validation message and returns early, skipping both the refresh and StateHasChanged.
    /// Changes to any other field only re-render the page.
    /// </summary>
    private async void HandleFieldChangedAsync(object sender,
        FieldChangedEventArgs args,
        ValidationMessageStore messageStore
    )
    {
        // nameof yields just the member name "SearchText", so this compares against the bare field
        // name.
        if (args.FieldIdentifier.FieldName.Equals(nameof(_jobsDisplayComponent.Mask.SearchText)))
        {
            if (_jobsDisplayComponent.Mask.SearchText.Length > 1024)
            {
                messageStore.Add(() => _jobsDisplayComponent.Mask.SearchText,
                    L["Query cannot be greater than 1024 characters"]
                );
                return;
            }   

            await _jobsDisplayComponent.RefreshDueToMaskChangeAsync();
        }

        StateHasChanged();
    }

    private async Task RefreshJobsAsync()
    {
        await _jobsDisplayComponent.RefreshJobsAsync();
    }

    private async Task JobTypeChangedAsync(JobTypes jobTypes)
    {
        await _jobsDisplayComponent.RefreshDueToSelectedJobTypesChangeAsync(jobTypes);
    }

    private async Task JobFilterChangedAsync(JobFilter jobFilter)
    {
        await _jobsDisplayComponent.RefreshDueToSelectedJobFilterChangeAsync(jobFilter);
    }

    private async Task JobStatusChangedAsync(JobStatusFilter jobStatus)
    {
        await _jobsDisplayComponent.RefreshDueToSelectedJobStatusChangeAsync(jobStatus);
    }

    private async Task JobSourceChangedAsync(string source)
    {
        await _jobsDisplayComponent.RefreshDueToSourceChangeAsync(source);
    }

    /// <summary>
    /// The count itself is unused. The rebuild lets the source step appear or disappear according
    /// to IsShown.
    /// </summary>
    private async Task JobSourceCountChangedAsync(int count)
    {
        await UpdateDriverStepsAsync();
    }

    private async Task JobSortChangedAsync(JobSortMethod method)
    {
        await _jobsDisplayComponent.RefreshdueToSortChangeAsync(method);
    }

    private void JobDisplayStatusChanged()
    {
        StateHasChanged();
    }
    
    /// <summary>
    /// Each call builds a new list in this order: status, types, filter, then source and sort if
    /// they apply, then search and job list. Every description is an HTML fragment made by putting
    /// localized strings into a format template, and each element selector has to match an id on
    /// the page.
    /// </summary>
    private async Task UpdateDriverStepsAsync()
    {
        var steps = new List<DriverStep>()
        {
            new()
            {
                element = "#job-status",
                popover = new DriverPopover()
                {
                    title = L["Job Status"],
                    description = string.Format("{0}<ul><li>{1}</li><li>{2}</li><li>{3}</li></ul>",
                        L["Choose which Job Statuses to show:"],
                        L["Queued: Jobs that are waiting to print or are still printing."],
                        L["Retained: Printed successfully, and retained for some period of time."],
                        L["Failed: Something happened to put the job in an error state. "])
                }
            },
            new()
            {
                element = "#job-types",
                popover = new DriverPopover()
                {
                    title = L["Job Types"],
                    description = string.Format("{0}<ul><li>{1}</li></ul>",
                        L["Choose to show all jobs or only delegated jobs."],
                        L["Only Delegated: Jobs where someone else is the owner but you are allowed to release."]
                    )
                }
            },
            new()
            {
                element = "#job-filter",
                popover = new DriverPopover()
                {
                    title = L["Job Filtering"],
                    description = string.Format("{0}<ul><li>{1}</li><li>{2}</li><li>{3}</li></ul>",
                        L["Select which print methods are shown:"],
                        L["All: Show jobs regardless of print method."],
                        L["Secure Print: Show jobs which must be released at a Secure Print device."],
                        L["Direct Print: Show print jobs which are sent directly to a print device."])
                }
            },
        };

        // If the source component is null, this evaluates to false and the step is skipped.
        if (_jobSourceComponent?.IsShown() ?? false)
        {
            steps.Add(new DriverStep
            {
                element = "#job-source",
                popover = new DriverPopover
                {
                    title = L["Job Source"],
                    description = string.Format("{0}<br>{1}",
                        L["Your printers come from more than one print server."],
                        L["Choose which print server to request your jobs from."])
                }
            });
        }

        if (_sortingSupported)
        {
            steps.Add(new DriverStep
            {
                element = "#job-sort",
                popover = new DriverPopover
                {
                    title = L["Job Sorting"],
                    description = string.Format("{0}<ul><li>{1}</li><li>{2}</li><li>{3}</li></ul>",
                        L["Choose how jobs are sorted:"],
                        L["Newest First: Sort chronologically by print time with most recent first."],
                        L["Oldest First: Sort chronologically by print time with oldest first."],
                        L["Document Name: Show alphabetically by document name."])
                }
            });

            // Records that the tour now includes sorting.
            _usedSortingInDriverSteps = true;
        }
        
        steps.Add(new DriverStep
        {
            element = "#search-bar",
            popover = new DriverPopover
            {
                title = L["Search"],
                description = L["Only jobs where search term appears in the filename, printer name, owner, or delegate fields will be shown."]
            }
        });

        // This is the only step that sets a popover position. The others keep the default.
        steps.Add(new DriverStep()
        {
            element = "#job-list-display",
            popover = new DriverPopover
            {
                title = L["Job List"],
                description = L["Shows your jobs that match the status, types, filtering, and searching you have selected."],
                position = "left"
            }
        });

        // The complete list replaces the tour steps on the JavaScript side.
        await DriverHelper.UpdateDriverStepsAsync(JSRuntime, steps);
    }
}
