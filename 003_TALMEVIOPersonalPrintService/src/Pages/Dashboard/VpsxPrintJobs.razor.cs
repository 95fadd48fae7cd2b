/*
 * Renders the dashboard's print-job page: a header with a localized title and a reload button,
 * and, once the injected PrinterSelector has a selection, a JobListDisplay child that receives the
 * shared paging mask, the selected printer and a status callback. The child's reference is
 * captured during rendering and is then used to refresh jobs from the button, after a render, and
 * when the selector raises its printer-selected event. That subscription is made in OnInitialized
 * and removed in Dispose. A pending flag carries a selection that arrives before the child exists
 * over to the next render.
 */
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.UI;
using TALMEVIO.PersonalPrint.Service.Models.Print;
using TALMEVIO.PersonalPrint.Service.Models.VPSX;
using TALMEVIO.PersonalPrint.Service.Pages.Dashboard.Jobs;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;

using System;
using System.Threading.Tasks;

namespace TALMEVIO.PersonalPrint.Service.Pages.Dashboard;

public class VpsxPrinterJobsComponent : ComponentBase, IDisposable
{
    /// <summary>
    /// The same mask instance is passed to the child on every render; the status filter combines
    /// the queued and generic-failure flags, and 50 items are requested per page.
    /// </summary>
    private VpsxPrintJobPagingMask Mask { get; } = new()
    {
        AllPrinters     = false,
        ItemsPerPage    = 50,
        JobFilter       = JobFilter.AllJobs,
        JobTypes        = JobTypes.AllJobs,
        JobStatus       = JobStatusFilter.QueuedJobs | JobStatusFilter.FailureGeneric
    };

    [Inject]
    private PrinterSelector PrinterSelector { get; set; } = null!;

    private JobListDisplay? _jobList;

    private bool _refreshPending;

    [Inject]
    private IStringLocalizer<Localization> L { get; set; } = null!;

    protected override void BuildRenderTree( RenderTreeBuilder builder )
    {
        builder.OpenElement( 0, "div" );
        builder.AddAttribute( 1, "class", "d-flex flex-row feature-header" );

        builder.OpenElement( 2, "h1" );
        builder.AddAttribute( 3, "class", "m-3" );
        builder.AddContent( 4, L["Print Jobs"].Value );
        builder.CloseElement();

        builder.OpenElement( 6, "div" );
        builder.AddAttribute( 7, "class", "d-flex flex-row ml-auto clickable selectable align-items-center feature-button" );
        builder.AddAttribute( 8, "onclick", EventCallback.Factory.Create<MouseEventArgs>( this, RefreshJobsAsync ) );
        builder.AddAttribute( 9, "title", L["Refresh list of print jobs"].Value );

        builder.OpenElement( 10, "a" );
        // Adds the spin class while IsLoading holds, so the reload icon animates during a load.
        builder.AddAttribute( 11, "class", "oi oi-reload oi-16 mx-1 " + ( IsLoading ? "anim-spin" : "" ) );
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();

        if( PrinterSelector.HasSelection() )
        {
            builder.OpenComponent<JobListDisplay>( 12 );
            builder.AddComponentParameter( 13, "Mask", Mask );
            builder.AddComponentParameter( 14, "Printer", PrinterSelector.SelectedPrinter );
            // The child invokes this when its status changes, so this component re-renders and the
            // spinner follows the child's IsLoading.
            builder.AddComponentParameter( 15, "OnJobListStatusChanged", EventCallback.Factory.Create( this, JobListStatusChangedAsync ) );
            builder.AddComponentReferenceCapture( 16, value => _jobList = (JobListDisplay) value );
            builder.CloseComponent();
        }
    }

    protected override void OnInitialized() =>
        PrinterSelector.OnPrinterSelected += PrinterSelected;

    /// <summary>
    /// Counts as loading while no child exists, so the icon keeps spinning until a child reports
    /// that it is idle.
    /// </summary>
    private bool IsLoading => ( _jobList == null ) || _jobList.IsLoading;
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        // Only on the first render or after a selection created the child, because _jobList is
        // assigned by the reference capture during rendering and is null before it.
        if( !firstRender && !_refreshPending ) return;
        _refreshPending = false;
        if( _jobList != null ) await _jobList.RefreshJobsAsync();
    }

    private async Task RefreshJobsAsync()
    {
        if( _jobList != null ) await _jobList.RefreshJobsAsync();
    }

    private Task JobListStatusChangedAsync()
    {
        StateHasChanged();
        return Task.CompletedTask;
    }

    private async void PrinterSelected( object? sender, PrinterSelectedEventArgs e )
    {
        // Runs the handler through the component's dispatcher, because StateHasChanged and the
        // child calls must happen there.
        await InvokeAsync(
            async () =>
            {
                // Before the first render with a selection there is no child to update; re-render so
                // the child is created and picks up the printer from its parameter.
                if( _jobList == null )
                {
                    _refreshPending = true;
                    StateHasChanged();
                    return;
                }

                // Pushes the new printer straight into the existing child, because it is already
                // rendered, then reloads its jobs.
                _jobList.UpdatePrinter( e.Printer );
                await _jobList.RefreshJobsAsync();
            }
        );
    }
    /// <summary>
    /// Removes the handler so the selector no longer calls into this component after it is
    /// disposed.
    /// </summary>
    public void Dispose() =>
        PrinterSelector.OnPrinterSelected -= PrinterSelected;

}
