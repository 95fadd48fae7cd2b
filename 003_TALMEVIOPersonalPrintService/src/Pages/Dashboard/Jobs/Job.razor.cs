/*
 * Renders one print job as a Blazor card with three columns: action buttons, job information and
 * status/ownership icons. The render tree is built by hand, with fixed sequence numbers. Which
 * buttons appear depends on the concrete job type behind Model and on the two permission flags.
 * Each button hands Model to the matching parent EventCallback, so the parent does the actual
 * work. Status icons come from the VPSX status text or from the managed/local status enum, and
 * visible strings go through the injected localizer L. Model is dereferenced without null checks,
 * so the parent must set it before the first render.
 */
using TALMEVIO.PersonalPrint.Service.Models.Print;
using TALMEVIO.PersonalPrint.Service.Models.VPSX;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;

namespace TALMEVIO.PersonalPrint.Service.Pages.Dashboard.Jobs;

/// <summary>
/// Component with no markup file of its own; all output comes from BuildRenderTree. Every action is
/// raised to the parent rather than handled here.
/// </summary>
public class Job : ComponentBase
{
    /// <summary>
    /// Renders the job card with its actions, information and properties.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers are literal constants, unique and increasing through the method, so
        // Blazor's diff can match elements between renders even when conditional buttons come and
        // go. A new element needs a fresh number, not a renumbering of the existing ones.
        builder.OpenElement(0, "div");
        // JobClasses is appended to the fixed classes. When it is empty, the attribute just ends
        // with a trailing space.
        builder.AddAttribute(1, "class", "flex-row d-flex my-1 w-100 surface-3 feature-item job selectable " + JobClasses);

        // Actions
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "flex-column d-flex flex-grow-0 flex-shrink-0 border-right pr-3 job-actions");

        // The details button is offered for a plain VpsxPrintJob and also for a CombinedJob that
        // carries a VPSX part. A CombinedJob without one gets no details button.
        var hasVpsxJob = Model is VpsxPrintJob
            || (Model is CombinedJob combined && combined.VpsxPrintJob is not null);

        if (hasVpsxJob)
        {
            builder.OpenElement(4, "div");
            builder.OpenElement(5, "button");
            builder.AddAttribute(6, "type", "button");
            builder.AddAttribute(7, "class", "btn btn-outline-primary clickable");
            builder.AddAttribute(8, "title", L["Job Details"].Value);
            builder.AddAttribute(9, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ShowDetailsAsync));
            builder.AddMarkupContent(10, "<i class=\"oi oi-info\"></i>");
            builder.CloseElement();
            builder.CloseElement();
        }

        // Local download is offered only for a plain VpsxPrintJob (a CombinedJob never matches)
        // that is not a direct secure release. If the job cannot be downloaded, the button is
        // still shown but disabled, with a tooltip explaining why.
        if (IsUserLocalDeliveryAllowed && Model is VpsxPrintJob && !Model.IsDirectSecureRelease())
        {
            var downloadTitle = Model.IsDownloadable
                ? L["Download and deliver to a local printer"]
                : L["Local delivery is not supported for this job"];

            builder.OpenElement(11, "div");
            builder.OpenElement(12, "button");
            builder.AddAttribute(13, "type", "button");
            builder.AddAttribute(14, "class", "btn btn-outline-primary clickable");
            builder.AddAttribute(15, "title", downloadTitle.Value);
            builder.AddAttribute(16, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, DownloadJobAsync));
            // A false bool value makes Blazor leave the disabled attribute out entirely, so
            // downloadable jobs get an enabled button.
            builder.AddAttribute(17, "disabled", !Model.IsDownloadable);
            builder.AddMarkupContent(18, "<i class=\"oi oi-data-transfer-download\"></i>");
            builder.CloseElement();
            builder.CloseElement();
        }

        // Cancel and Retry depend only on the job's own flags, not on any component parameter.
        if (Model.IsCancelable)
        {
            builder.OpenElement(19, "div");
            builder.OpenElement(20, "button");
            builder.AddAttribute(21, "type", "button");
            builder.AddAttribute(22, "class", "btn btn-outline-danger clickable");
            builder.AddAttribute(23, "title", L["Cancel"].Value);
            builder.AddAttribute(24, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CancelJobAsync));
            builder.AddMarkupContent(25, "<i class=\"oi oi-x\"></i>");
            builder.CloseElement();
            builder.CloseElement();
        }

        if (Model.IsRetryable)
        {
            builder.OpenElement(26, "div");
            builder.OpenElement(27, "button");
            builder.AddAttribute(28, "type", "button");
            builder.AddAttribute(29, "class", "btn btn-outline-primary clickable");
            builder.AddAttribute(30, "title", L["Retry"].Value);
            builder.AddAttribute(31, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, RetryJobAsync));
            builder.AddMarkupContent(32, "<i class=\"oi oi-action-redo\"></i>");
            builder.CloseElement();
            builder.CloseElement();
        }

        // Local release needs both the feature flag and a gateway DSR job. Its handler forwards to
        // OnLocalReleaseJob.
        if (IsLocalReleaseAllowed && Model.IsGatewayDsr())
        {
            builder.OpenElement(33, "div");
            builder.OpenElement(34, "button");
            builder.AddAttribute(35, "type", "button");
            builder.AddAttribute(36, "class", "btn btn-outline-primary clickable");
            builder.AddAttribute(37, "title", L["Local Release"].Value);
            builder.AddAttribute(38, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, LocalReleaseAsync));
            builder.AddMarkupContent(39, "<i class=\"oi oi-document\"></i>");
            builder.CloseElement();
            builder.CloseElement();
        }

        builder.CloseElement();
        // These whitespace markup frames only reproduce the spacing between elements. They carry
        // no layout meaning.
        builder.AddMarkupContent(40, "\n    ");

        // Information
        builder.OpenElement(41, "div");
        builder.AddAttribute(42, "class", "flex-column d-flex flex-grow-1 flex-shrink-1 pl-3 job-info");
        builder.OpenElement(43, "div");
        builder.AddAttribute(44, "class", "flex-column d-flex");

        builder.OpenElement(45, "div");
        builder.AddAttribute(46, "class", "job-info-header");
        builder.OpenElement(47, "span");
        builder.AddAttribute(48, "class", "job-document");
        builder.AddContent(49, Model.Document);
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(50, "\n            ");

        builder.OpenElement(51, "div");
        builder.AddAttribute(52, "class", "job-details");
        // The localized template receives printer name as {0} and submission time as {1}. The time
        // is formatted with DateTimeFormat, so a translation must keep both placeholders.
        builder.AddContent(53, string.Format(L["Printed to {0} at {1}"].Value, Model.PrinterName, Model.Submitted.ToText(DateTimeFormat)));
        builder.CloseElement();
        builder.AddMarkupContent(54, "\n            ");

        builder.OpenElement(55, "div");
        builder.AddAttribute(56, "class", "d-flex flex-row align-items-center job-details");

        builder.OpenElement(57, "div");
        builder.AddAttribute(58, "class", "mr-2 pr-2 border-right");
        builder.AddContent(59, L["Status"].Value);
        builder.AddContent(60, ":");
        builder.OpenElement(61, "div");
        builder.AddAttribute(62, "class", "badge");
        // GetStatusDescription is evaluated again for the status icon's tooltip, so the badge and
        // the tooltip always show the same text.
        builder.AddContent(63, GetStatusDescription());
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(64, "\n                ");

        builder.OpenElement(65, "div");
        builder.AddAttribute(66, "class", "mr-2 pr-2 border-right");
        builder.AddContent(67, L["Pages"].Value);
        builder.AddContent(68, ":");
        builder.OpenElement(69, "div");
        builder.AddAttribute(70, "class", "badge");
        // The cast to object picks the general AddContent overload, which renders the value
        // through its string form.
        builder.AddContent(71, (object)Model.Pages);
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(72, "\n\n                ");

        builder.OpenElement(73, "div");
        builder.AddAttribute(74, "class", "mr-2 pr-2 border-right");
        builder.AddContent(75, L["Copies"].Value);
        builder.AddContent(76, ":");
        builder.OpenElement(77, "div");
        builder.AddAttribute(78, "class", "badge");
        builder.AddContent(79, (object)Model.Copies);
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(80, "\n\n                ");

        builder.OpenElement(81, "div");
        builder.AddAttribute(82, "class", "mr-2");
        builder.AddContent(83, L["Size"].Value);
        builder.AddContent(84, ":");
        builder.OpenElement(85, "div");
        builder.AddAttribute(86, "class", "badge");
        builder.AddContent(87, Model.GetSizeAsString());
        builder.CloseElement();
        builder.CloseElement();

        // These three closes end the status row, the inner flex column and the information column,
        // in that order.
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(88, "\n    ");

        // Properties
        builder.OpenElement(89, "div");
        builder.AddAttribute(90, "class", "flex-column d-flex flex-grow-0 flex-shrink-0 job-properties");
        builder.OpenElement(91, "div");
        builder.AddAttribute(92, "class", "flex-column d-flex align-items-center");

        builder.OpenElement(93, "div");
        builder.AddAttribute(94, "class", "job-property");
        builder.OpenElement(95, "i");
        builder.AddAttribute(96, "class", GetStatusIconClass());
        builder.AddAttribute(97, "title", GetStatusDescription());
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(98, "\n            ");

        builder.OpenElement(99, "div");
        builder.AddAttribute(100, "class", "job-property");

        // The owner icon and the delegate icon are independent. A job the user owns that also has
        // delegates shows both.
        if (Model.IsCurrentUserOwner)
        {
            builder.OpenElement(101, "i");
            builder.AddAttribute(102, "class", "bi bi-person-fill");
            builder.AddAttribute(103, "title", L["You are the owner of this print job."].Value);
            builder.CloseElement();
        }

        // Only a non-empty Delegate shows the people icon, which also guarantees
        // GetDelegateTooltip never sees a null Delegate.
        if (!string.IsNullOrEmpty(Model.Delegate))
        {
            builder.OpenElement(104, "i");
            builder.AddAttribute(105, "class", "bi bi-people-fill");
            builder.AddAttribute(106, "title", GetDelegateTooltip());
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        // Closes the root div opened first. The number of Close calls must match the Open calls on
        // every path, including the conditional ones.
        builder.CloseElement();
    }

    ///<summary>
    /// Represents a job.
    ///</summary>
    [Parameter] public IJob Model { get; set; }

    ///<summary>
    /// The method that should be called to cancel a job is invoked.
    ///</summary>
    [Parameter] public EventCallback<IJob> OnCancelJob { get; set; }
    /// <summary>
    /// The event to occur when the information button is clicked for the job.
    /// </summary>
    [Parameter] public EventCallback<IJob> OnShowDetails { get; set; }

    ///<summary>
    /// The method that should be called to download the elements of a job
    /// is invoked.
    ///</summary>
    [Parameter] public EventCallback<IJob> OnDownloadJob { get; set; }

    ///<summary>
    /// The method that should be called to retry a job for a certificate error
    /// is invoked.
    ///</summary>
    [Parameter] public EventCallback<IJob> OnRetryJob { get; set; }

    ///<summary>
    /// The logic to execture when a dsr needs to be ran locally.
    ///</summary>
    [Parameter] public EventCallback<IJob> OnLocalReleaseJob { get; set; }

    /// <summary>
    /// A DateTime format in compliance with the .NET DateTime formatting conventions.
    /// </summary>
    [Parameter] public string DateTimeFormat { get; set; }

    /// <summary>
    /// A boolean specifying whether local delivery of fetched jobs is allowed.
    /// </summary>
    [Parameter] public bool IsUserLocalDeliveryAllowed { get; set; }

    /// <summary>
    /// A boolean specifying whether the feature for local release is allowed.
    /// </summary>
    [Parameter] public bool IsLocalReleaseAllowed { get; set; }

    /// <summary>
    /// Gets any additional CSS classes for the root element of
    /// the component.
    /// </summary>
    private string JobClasses => Model.IsLocalOnlyGatewayDsr() ? "local-only-gateway-dsr" : string.Empty;

    /// <summary>
    /// Invokes the method/delegate that will cancel the job.
    /// </summary>
    private async Task CancelJobAsync()
        => await OnCancelJob.InvokeAsync(Model);

    /// <summary>
    /// Invokes the method/delegate that will show the details dialog with more
    /// information about the job.
    /// </summary>
    private async Task ShowDetailsAsync()
        => await OnShowDetails.InvokeAsync(Model);

    /// <summary>
    /// Invokes the method/delegate that will download the elements for the job.
    /// </summary>
    private async Task DownloadJobAsync()
        => await OnDownloadJob.InvokeAsync(Model);

    /// <summary>
    /// Invokes the method/delegate that will retry the job.
    /// </summary>
    private async Task RetryJobAsync()
        => await OnRetryJob.InvokeAsync(Model);


    /// <summary>
    /// Forwards Model to the parent's local-release handler, like the other action wrappers.
    /// </summary>
    private async Task LocalReleaseAsync()
        => await OnLocalReleaseJob.InvokeAsync(Model);

    /// <summary>
    /// Gets the CSS class of the icon to represent the status.
    /// </summary>
    private string GetStatusIconClass()
    {
        // The job is examined through its possible shapes: a combined gateway DSR, a VPSX job
        // (plain or inside the combined one), the combined job's managed part, or a local job.
        // Casts that do not match leave null.
        var gatewayDsr = Model as CombinedJob;
        var vpsx = Model as VpsxPrintJob ?? gatewayDsr?.VpsxPrintJob;
        var managed = gatewayDsr?.ManagedJob;
        var local = Model as LocalPrintJob;

        // The checks run in priority order, and the first match wins. Any VPSX part decides the
        // icon by its lower-cased StatusDescription, so "Held/Error" and "held/error" both give
        // "item-icon failed-job", and a null or unlisted description gives the question mark. Next
        // comes a managed job in "Waiting for user input", matched exactly and case-sensitively,
        // which shows a clock. A local-only gateway DSR then shows a question mark. A managed
        // status message of "waiting", in any case, shows the queued icon.
        if (vpsx is not null)
            return GetVpsxJobStatusIconClass(vpsx);
        else if (managed is not null && "Waiting for user input".Equals(managed.StatusMessage))
            return "oi oi-clock";
        else if (gatewayDsr.IsLocalOnlyGatewayDsr())
            return "oi oi-question-mark";
        else if ("Waiting".Equals(managed?.StatusMessage, StringComparison.OrdinalIgnoreCase))
            return "item-icon queued-job";
        else
        {
            // Otherwise the enum status is taken from the managed job, falling back to the local
            // job. A job that is neither yields null, which shows the question mark.
            var s = (managed?.Status) ?? local?.Status;

            if (!s.HasValue)
                return "oi oi-question-mark";

            // Each listed PrintJobStatus maps to one icon: Printing and Spooling both pulse, Error
            // and Offline both show failed-job, and the blocking states show a warning. Any value
            // not listed falls back to the question mark.
            return GetPrintJobStatusIconClass(s.Value);
        }
    }

    /// <summary>
    /// Gets a text-based icon to use with the VPSX status description.
    /// </summary>
    private static string GetVpsxJobStatusIconClass(VpsxPrintJob j) => j.StatusDescription?.ToLowerInvariant() switch
    {
        "spooling" => "oi oi-pulse",
        "non-selectable" => "oi oi-ban",
        "waiting" => "item-icon queued-job",
        "selected" => "oi oi-task",
        "printing" => "oi oi-pulse",
        "held" => "oi oi-media-pause",
        "held/error" => "item-icon failed-job",
        "transferred" => "oi oi-share-boxed",
        "printed" => "item-icon retained-job",
        "printed/error" => "item-icon failed-job",
        _ => "oi oi-question-mark"
    };

    /// <summary>
    /// Gets a text-based icon to use with the print job status code.
    /// </summary>
    /// <param name="s">the status of a print job.</param>
    private static string GetPrintJobStatusIconClass(PrintJobStatus s) => s switch
    {
        PrintJobStatus.Printing => "oi oi-pulse",
        PrintJobStatus.Complete => "oi oi-document",
        PrintJobStatus.Deleted => "oi oi-ban",
        PrintJobStatus.Deleting => "oi oi-ban",
        PrintJobStatus.Error => "item-icon failed-job",
        PrintJobStatus.Offline => "item-icon failed-job",
        PrintJobStatus.BlockedDeviceQueue => "oi oi-warning",
        PrintJobStatus.PaperOut => "oi oi-warning",
        PrintJobStatus.Unknown => "oi oi-question-mark",
        PrintJobStatus.Paused => "oi oi-media-pause",
        PrintJobStatus.Spooling => "oi oi-pulse",
        PrintJobStatus.Printed => "oi oi-document",
        PrintJobStatus.UserIntervention => "oi oi-warning",
        PrintJobStatus.Restart => "oi oi-reload",
        PrintJobStatus.Retained => "oi oi-printed",
        _ => "oi oi-question-mark",
    };

    /// <summary>
    /// Gets the tooltip for the icon that represents whether a delegate
    /// print job is available.
    /// </summary>
    private string GetDelegateTooltip()
    {
        // A user who is not the owner is told who owns the job and that they may still release it,
        // with UserName filling {0}.
        if (!Model.IsCurrentUserOwner)
            return string.Format(L["{0} is the owner of this print job, but you are allowed to release the job."], Model.UserName);

        // For the owner, Delegate is treated as space-separated names and put one per line under a
        // heading. For example, "ann bob" becomes "ann" and "bob" on separate lines after a blank
        // line. Runs of spaces produce empty lines.
        return $"{L["The following users can also release this print job:"]}\n\n{Model.Delegate.Replace(" ", "\n")}";
    }

    /// <summary>
    /// Gets a description of the job status.
    /// </summary>
    private string GetStatusDescription()
        => string.IsNullOrEmpty(Model.StatusDescription)
            ? L["Unknown"]
            : L[Model.StatusDescription];

    /// <summary>
    /// Filled by dependency injection before rendering. Every visible label and tooltip goes
    /// through it, and GetStatusDescription uses the job's raw StatusDescription as a lookup key,
    /// so status texts need entries in the Localization resources.
    /// </summary>
    [Inject]
    private IStringLocalizer<Localization> L { get; set; }

}
