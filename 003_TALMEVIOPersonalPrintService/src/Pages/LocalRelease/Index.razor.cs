/*
 * Lets the user choose another printer for a cached print job, or cancel it, when the print
 * service is unavailable. The three route segments identify the job, and OnInitialized looks it up
 * in the job cache. If the job is found, the page shows a printer list; otherwise it shows
 * JobNotFound. Print and Cancel each send a "close" event keyed by the page's own URL through the
 * wait notifier, then close the browser window. Print sends a non-null payload, while Cancel and
 * Dispose send null. The Notified flag stops Dispose from sending the event again after either
 * button has already sent it.
 */
using TALMEVIO.PersonalPrint.Service.Areas.User.IPC;
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.Print;
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.UI;
using TALMEVIO.PersonalPrint.Service.Models.Print;
using TALMEVIO.PersonalPrint.Service.Shared.Helpers;
using TALMEVIO.PersonalPrint.Service.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;

namespace TALMEVIO.PersonalPrint.Service.Pages.LocalRelease
{
    /// <summary>
    /// The three route segments bind to Bucket, Printer and JobId. They are used both to build the
    /// cache key and to rebuild Uri, which keys the notifier events.
    /// </summary>
    [Route("/localRelease/{Bucket}/{Printer}/{JobId}")]
    public class Index : ComponentBase, IDisposable
    {
        #region Components
        /// <summary>
        /// Assigned by the reference capture in BuildRenderTree, so it is null until the list has
        /// rendered once. It stays null whenever Job is null, because the list is then never
        /// rendered.
        /// </summary>
        private DsrManagedPrinterList _dsrManagedPrinterList;

        #endregion

        #region Parameters

        [Inject]
        private IStringLocalizer<Localization> L { get; set; }
        
        [Inject] 
        private ILogger<Index> Logger { get; set; }

        [Inject] 
        private IJSRuntime JSRuntime { get; set; }

        [Inject]
        private ISystemServiceIpc SystemServiceIpc { get; set; }
        
        [Inject] 
        private IUIWaitNotifier UIWaitNotifier { get; set; }

        [Inject]
        private IJobCache JobCache { get; set; }
        
        /// <summary>
        /// Gets or sets the bucket part of the URL.
        /// </summary>
        [Parameter]
        public string Bucket { get; set; }
        
        /// <summary>
        /// Gets or sets the printer part of the URL.
        /// </summary>
        [Parameter]
        public string Printer { get; set; }
        
        /// <summary>
        /// Gets or sets the job part of the URI.
        /// </summary>
        [Parameter]
        public string JobId { get; set; }
        #endregion

        #region Properties

        /// <summary>
        /// Gets the URI used to address the job.
        /// </summary>
        private string Uri => $"/localRelease/{Bucket}/{Printer}/{JobId}";
        
        /// <summary>
        /// Gets or sets the job to release.
        /// </summary>
        private ManagedJob Job { get; set; }
        
        /// <summary>
        /// Ensures the notification event is only fired once.
        /// </summary>
        private bool Notified { get; set; }
        #endregion

        #region Rendering

        /// <summary>
        /// Builds the local release page.
        /// </summary>
        /// <param name="builder">The render tree builder.</param>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The sequence numbers are fixed literals, one per source position. Blazor's diffing
            // matches frames across renders by these numbers, so they must stay unique and
            // unchanged when the markup is edited.
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "id", "page-local-release");
            builder.AddAttribute(2, "class", "dialog-prompt d-flex flex-column h-100");

            // Header with the document title.
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "flex-grow-0 flex-shrink-0");
            builder.OpenElement(5, "nav");
            builder.AddAttribute(6, "class", "navbar navbar-expand-sm navbar-dark");
            builder.AddMarkupContent(7, "<a class=\"navbar-brand\"></a>\n            ");
            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "container-fluid p-0");
            builder.OpenElement(10, "span");
            builder.AddAttribute(11, "class", "job-title");
            // Shows the job's document name, or the localized "Unknown" text when the cache lookup
            // failed.
            builder.AddContent(12, Job != null ? Job.Document : (string)L["Unknown"]);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(13, "\n    ");

            // Page body.
            builder.OpenElement(14, "div");
            builder.AddAttribute(15, "class", "d-flex flex-column h-100 feature-page overflow-hidden");

            // Job is null when OnInitialized did not find the route's job in the cache.
            if (Job == null)
            {
                builder.OpenElement(16, "div");
                builder.AddAttribute(17, "class", "d-flex flex-column h-100 feature-section");
                builder.OpenComponent<JobNotFound>(18);
                builder.AddComponentParameter(19, "Bucket", Bucket);
                builder.AddComponentParameter(20, "Printer", Printer);
                builder.AddComponentParameter(21, "JobId", JobId);
                // The not-found view's cancel goes through the same CancelAsync. With Job null, it
                // only sends the null-payload close event and closes the window.
                builder.AddComponentParameter(22, "OnCancel", EventCallback.Factory.Create(this, CancelAsync));
                builder.CloseComponent();
                builder.CloseElement();
            }
            else
            {
                builder.OpenElement(23, "div");
                builder.AddAttribute(24, "class", "d-flex flex-column m-4");
                builder.OpenElement(25, "h1");
                builder.AddAttribute(26, "class", "area-header");
                builder.AddContent(27, (string)L["Print Service is Unavailable"]);
                builder.CloseElement();
                builder.AddMarkupContent(28, "\n                ");
                builder.OpenElement(29, "span");
                builder.AddContent(30, (string)L["Select a printer to print locally."]);
                builder.CloseElement();
                builder.CloseElement();

                // Printer selection.
                builder.OpenElement(31, "div");
                builder.AddAttribute(32, "class", "d-flex flex-column feature-section my-0 overflow-auto");
                builder.OpenComponent<DsrManagedPrinterList>(33);
                builder.AddComponentParameter(34, "OnPrinterSelected", EventCallback.Factory.Create<ManagedPrinter>(this, PrinterSelected));
                // The reference is captured after this render completes. PrintAsync and the Print
                // button's disabled check read the list's selection through this field.
                builder.AddComponentReferenceCapture(35, value => _dsrManagedPrinterList = (DsrManagedPrinterList)value);
                builder.CloseComponent();
                builder.CloseElement();

                // Buttons.
                builder.OpenElement(36, "div");
                builder.AddAttribute(37, "class", "d-flex flex-row justify-content-end mt-auto p-3");
                builder.OpenElement(38, "button");
                builder.AddAttribute(39, "type", "button");
                builder.AddAttribute(40, "tabindex", "1");
                builder.AddAttribute(41, "class", "btn btn-primary btn-wide mr-2");
                // On the first render the field is still null, so the button starts disabled. It
                // becomes enabled only after PrinterSelected triggers a re-render and the list
                // reports a selected printer.
                builder.AddAttribute(42, "disabled", _dsrManagedPrinterList?.GetSelectedPrinter() == null);
                builder.AddAttribute(43, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, PrintAsync));
                builder.AddContent(44, (string)L["Print"]);
                builder.CloseElement();
                builder.AddMarkupContent(45, "\n                ");
                builder.OpenElement(46, "button");
                builder.AddAttribute(47, "type", "button");
                builder.AddAttribute(48, "tabindex", "2");
                builder.AddAttribute(49, "class", "btn btn-danger btn-wide");
                builder.AddAttribute(50, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CancelAsync));
                builder.AddContent(51, (string)L["Cancel"]);
                builder.CloseElement();
                builder.CloseElement();
            }

            builder.CloseElement();
            builder.CloseElement();
        }

        #endregion

        #region Initialization

        /// <summary>
        /// Handles re-hydrating the job.
        /// </summary>
        protected override void OnInitialized()
        {
            // The key is built from the same three route values that make up Uri. A cache miss
            // leaves Job null, which switches the page to the not-found view.
            var id = new ManagedJobId(Bucket, Printer, JobId);

            if (JobCache.TryGetJob(id, out var job))
            {
                Job = job;
                this.StateHasChanged();
            }
        }

        #endregion

        #region Page Handlers
        /// <summary>
        /// Handles re-rendering after printer selection.
        /// </summary>
        /// <param name="printer">The printer selected.</param>
        private void PrinterSelected(ManagedPrinter printer)
        {
            // Forces a re-render so the Print button's disabled attribute is recomputed from the
            // list's new selection.
            StateHasChanged();
        }

        /// <summary>
        /// Handles print button logic.
        /// </summary>
        private async Task PrintAsync()
        {
            if (Job != null)
            {
                // If no printer is selected, Job.Printer keeps its cached value, but the close
                // event is still sent below.
                if (_dsrManagedPrinterList.GetSelectedPrinter() != null)
                {
                    Job.Printer = _dsrManagedPrinterList.GetSelectedPrinter();
                }
            }

            // Handle release notification.
            UIWaitNotifier.NotifyEvent(Uri, new object(), "close");
            Notified = true;

            // Close local release page.
            await JSRuntime.InvokeAsync<string>("close");
        }

        /// <summary>
        /// Handles the cancel logic.
        /// </summary>
        private async Task CancelAsync()
        {
            Logger.LogDebug("Local print canceled by user");

            // Mark canceled.
            if (Job != null) Job.IsCanceled = true;
            
            // The null payload matches the one Dispose sends, so cancelling and closing the page
            // without choosing send the same event.
            UIWaitNotifier.NotifyEvent(Uri, null, "close");
            Notified = true;

            // Close local release page.
            await JSRuntime.InvokeAsync<string>("close");
        }
        #endregion

        public void Dispose()
        {
            // Dispose runs when the component is torn down. If neither Print nor Cancel has sent
            // the close event, the event is sent here with a null payload.
            if (!Notified)
            {
                UIWaitNotifier.NotifyEvent(Uri, null, "close");
                Notified = true;
            }
        }
    }
}
