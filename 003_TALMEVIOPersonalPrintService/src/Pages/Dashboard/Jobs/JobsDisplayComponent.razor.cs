/*
 * Wraps a JobListDisplay child and passes it a shared paging mask and source URI. It exposes
 * refresh methods that parent code calls when the filter, job types, status, sort or source
 * changes. On initialization the mask's filter, types, status, optional sort and search text are
 * replaced with saved values. Each filter change resets the scroll offset, updates the mask,
 * rerenders and then asks the captured child to reload. Status changes reported by the child are
 * passed on to the parent through OnStatusChanged.
 */
using TALMEVIO.PersonalPrint.Service.Models.Print;
using TALMEVIO.PersonalPrint.Service.Models.VPSX;
using TALMEVIO.PersonalPrint.Service.Services.Print;
using TALMEVIO.PersonalPrint.Service.Services.VPSX;
using TALMEVIO.PersonalPrint.Service.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using Microsoft.JSInterop;

namespace TALMEVIO.PersonalPrint.Service.Pages.Dashboard.Jobs;

public class JobsDisplayComponent : ComponentBase
{
	[Inject]
	private NavigationManager NavigationManager { get; set; }

	[Inject]
	private IPrintServerPrinterSource VpsxPrinterSource { get; set; }

	[Inject]
	private IStringLocalizer<Localization> L { get; set; }

	[Inject]
	private IJSRuntime JSRuntime { get; set; }

	[Inject]
	private IPrintServerJobSource VpsxPrintJobSource { get; set; }

	[Inject]
	private ILogger<JobsDisplayComponent> Logger { get; set; }

	[Inject]
	private ILocalVpsxPrinterSource LocalVpsxPrinterSource { get; set; }

	[Parameter]
	public EventCallback OnStatusChanged { get; set; }

	/// <summary>
	/// The defaults are all printers, 50 items per page, and queued or generically failed jobs,
	/// with the status given as a flag combination.
	/// </summary>
	public VpsxPrintJobPagingMask Mask { get; set; } = new VpsxPrintJobPagingMask
	{
		AllPrinters = true,
		ItemsPerPage = 50,
		JobFilter = JobFilter.AllJobs,
		JobTypes = JobTypes.AllJobs,
		JobStatus = JobStatusFilter.QueuedJobs | JobStatusFilter.FailureGeneric
	};

	[Parameter]
	public string SourceUri { get; set; }

	[Parameter]
	public bool SortingSupported { get; set; }

	private JobListDisplay _jobList;

	/// <summary>
	/// Stays false until a render has captured the child reference.
	/// </summary>
	public bool IsLoading => _jobList != null && _jobList.IsLoading;

	protected override void BuildRenderTree(RenderTreeBuilder builder)
	{
		// The sequence numbers 0 to 4 are fixed so the renderer can diff the child from one render
		// to the next.
		builder.OpenComponent<JobListDisplay>(0);
		builder.AddComponentParameter(1, "Mask", Mask);
		builder.AddComponentParameter(2, "PrinterUri", SourceUri);
		builder.AddComponentParameter(3, "OnJobListStatusChanged", EventCallback.Factory.Create(this, JobListStatusChangedAsync));
		// Keeps the rendered child so the refresh methods can call it directly.
		builder.AddComponentReferenceCapture(4, value => _jobList = (JobListDisplay)value);
		builder.CloseComponent();
	}

	protected override async Task OnInitializedAsync()
	{
		// Because this awaits a task that is not yet complete, the component may render once with
		// the default mask before the saved values are applied.
		await Task.Run(() =>
		{
			Mask.JobFilter = JobFilterComponent.LoadFilter();
			Mask.JobTypes = JobTypesComponent.LoadTypes();
			Mask.JobStatus = JobStatusComponent.LoadStatus();

			if (SortingSupported)
			{
				// The saved sort order is restored only when the parent enables sorting.
				Mask.SetSortBy(JobSortComponent.LoadStatus());
			}

			Mask.SearchText = SessionData.Load("Jobs.SearchText", SessionDataLoadOptions.DoNotRemoveValue);
		});
	}

	public async Task RefreshJobsAsync()
	{
		// Does nothing if no render has captured the child yet or if no source is set.
		if (_jobList != null && (!string.IsNullOrEmpty(SourceUri)))
		{
			// Passes the current URI to the child first, so a source change takes effect in the
			// same reload.
			_jobList.UpdatePrinterUri(SourceUri);
			await _jobList.RefreshJobsAsync();
		}
	}

	public async Task RefreshDueToSelectedJobTypesChangeAsync(JobTypes jobTypes)
	{
		// Sets scroll to 0 so the new result set is paged from its first item.
		Mask.Scroll = 0;
		Mask.JobTypes = jobTypes;
		// Rerendering passes the updated Mask to the child as a parameter.
		StateHasChanged();
		await RefreshJobsAsync();
	}

	public async Task RefreshDueToSelectedJobFilterChangeAsync(JobFilter jobFilter)
	{
		Mask.Scroll = 0;
		Mask.JobFilter = jobFilter;
		StateHasChanged();
		await RefreshJobsAsync();
	}

	public async Task RefreshDueToSelectedJobStatusChangeAsync(JobStatusFilter jobStatus)
	{
		Mask.Scroll = 0;
		Mask.JobStatus = jobStatus;
		StateHasChanged();
		await RefreshJobsAsync();
	}

	public async Task RefreshDueToSourceChangeAsync(string source)
	{
		// Unlike the filter methods, this keeps the current scroll offset.
		SourceUri = source;
		await RefreshJobsAsync();
	}

	public async Task RefreshDueToMaskChangeAsync()
	{
		Mask.Scroll = 0;
		// Clears VPSID along with the scroll offset before reloading.
		Mask.VPSID = null;
		await RefreshJobsAsync();
	}

	public async Task RefreshdueToSortChangeAsync(JobSortMethod method)
	{
		Mask.SetSortBy(method);
		await RefreshJobsAsync();
	}

	private void GoToPrinter(string printerName)
	{
		NavigationManager.NavigateTo("/dashboard/printers/" + printerName, forceLoad: false);
	}

	private async Task JobListStatusChangedAsync()
	{
		// Rerenders through the component's dispatcher before notifying the parent.
		await InvokeAsync(StateHasChanged);
		await OnStatusChanged.InvokeAsync(this);
	}
}
