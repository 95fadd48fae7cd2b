/*
 * Shows a prompt for one cached print job, found by the bucket, printer and job id in the route,
 * and picks the dialog to show from the job's policy settings. OnInitialized looks the job up once
 * and works out the do-not-print and overrideable-policy flags. BuildRenderTree then walks a fixed
 * chain: not found, forced block, print-not-recommended warning, error popup, policy opt-out, then
 * delegate choice. Button handlers either move down the chain by setting a flag and re-rendering,
 * or end the prompt by notifying the wait notifier under the page's route and closing the window
 * through JavaScript. Dispose reports a cancel only when no handler has already notified.
 */
using TALMEVIO.PersonalPrint.Service;
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.UI;


using TALMEVIO.PersonalPrint.Service.Models.Print;
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.Director;

using TALMEVIO.PersonalPrint.Service.Areas.User.Services.Print;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TALMEVIO.PersonalPrint.Service.Shared;
using TALMEVIO.PersonalPrint.Service.Shared.Helpers;

namespace TALMEVIO.PersonalPrint.Service.Pages.JobPrompt
{
    /// <summary>
    /// The three segments bind to Bucket, Printer and JobId, which together form the cache key and
    /// the notifier key.
    /// </summary>
    [Route("/jobPrompt/{bucket}/{printer}/{jobid}")]
    public class Index : ComponentBase, IDisposable
    {
        [Parameter]
        public string? Bucket { get; set; }

        [Parameter]
        public string? Printer { get; set; }

        [Parameter]
        public string? JobId { get; set; }

        [Inject]
        private IStringLocalizer<Localization> L { get; set; } = null!;

        [Inject]
        private ILogger<Index> Logger { get; set; } = null!;

        [Inject]
        private IJSRuntime JSRuntime { get; set; } = null!;

        [Inject]
        private IUIWaitNotifier UIWaitNotifier { get; set; } = null!;

        [Inject]
        private IUserService UserService { get; set; } = null!;

        [Inject]
        private IPullPrintDelegateService DelegateService { get; set; } = null!;

        [Inject]
        private IJobCache JobCache { get; set; } = null!;

        /// <summary>
        /// Null when the cache lookup in OnInitialized failed; every branch below the header
        /// depends on it.
        /// </summary>
        private ManagedJob? Job { get; set; }

        private bool IsDoNotPrintEnabled { get; set; } = false;

        private bool IsDoNotPrintForced { get; set; } = false;

        /// <summary>
        /// Set when the user chooses to print past the warning but a policy or delegate step still
        /// follows, so the warning branch is skipped on the next render.
        /// </summary>
        private bool IgnoreDoNotPrint { get; set; } = false;

        private bool HasOverrideablePolicyActions { get; set; } = false;

        /// <summary>
        /// Set when the policy opt-out is accepted and a delegate step still follows.
        /// </summary>
        private bool PoliciesAccepted { get; set; } = false;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "id", "page-job-prompt");
            builder.AddAttribute(2, "class", "dialog-prompt container-fluid d-flex flex-column h-100");

            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "flex-grow-0 flex-shrink-0");
            builder.OpenElement(5, "nav");
            builder.AddAttribute(6, "class", "navbar navbar-expand-sm navbar-dark");
            builder.AddAttribute(7, "style", "margin-left: -15px; margin-right: -15px; height: auto");
            builder.AddMarkupContent(8, "<a class=\"navbar-brand\"></a>\n            ");
            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "container-fluid p-0");
            builder.OpenElement(11, "span");
            builder.AddAttribute(12, "class", "job-title");
            string title = Job is not null ? Job.Document : L["Job Not Found"].Value;
            builder.AddContent(13, title);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();

            // One cancel callback is shared by every dialog that offers cancel or
            // dismiss-as-cancel.
            var onCancel = EventCallback.Factory.Create(this, CancelAsync);

            // The branches are tried in order and the first match wins. A found job with no
            // do-not-print rule, no error popup, no overrideable policy and no delegate prompt
            // matches none of them, so only the header is rendered.
            if (Job is null)
            {
                builder.OpenComponent<JobNotFound>(14);
                builder.AddComponentParameter(15, "Bucket", Bucket);
                builder.AddComponentParameter(16, "Printer", Printer);
                builder.AddComponentParameter(17, "JobId", JobId);
                builder.AddComponentParameter(18, "OnCancel", onCancel);
                builder.CloseComponent();
            }
            else if (IsDoNotPrintForced)
            {
                builder.OpenComponent<PrintNotAllowed>(19);
                builder.AddComponentParameter(20, "Job", Job);
                builder.AddComponentParameter(21, "OnDismiss", onCancel);
                builder.CloseComponent();
            }
            else if (IsDoNotPrintEnabled && !IgnoreDoNotPrint)
            {
                // The label reads Next whenever another step will follow the warning, and Print
                // when accepting ends the prompt.
                string buttonText = HasOverrideablePolicyActions || Job.NeedsDelegatePrompt ? L["Next"].Value : L["Print"].Value;

                builder.OpenComponent<PrintNotRecommended>(22);
                builder.AddComponentParameter(23, "Job", Job);
                builder.AddComponentParameter(24, "PrintButtonText", buttonText);
                builder.AddComponentParameter(25, "OnPrint", EventCallback.Factory.Create(this, OverrideDoNotPrintAsync));
                builder.AddComponentParameter(26, "OnCancel", onCancel);
                builder.CloseComponent();
            }
            else if (Job.NeedsErrorPopup)
            {
                builder.OpenComponent<PrintError>(27);
                builder.AddComponentParameter(28, "Job", Job);
                builder.AddComponentParameter(29, "OnCancel", onCancel);
                builder.AddComponentParameter(30, "OnRetry", EventCallback.Factory.Create(this, RetryAsync));
                // Dismissing the error goes through SubmitAsync, so it notifies with a non-null
                // payload, just as a normal submit does.
                builder.AddComponentParameter(31, "OnDismiss", EventCallback.Factory.Create(this, SubmitAsync));
                builder.CloseComponent();
            }
            else if (HasOverrideablePolicyActions && !PoliciesAccepted)
            {
                string buttonText = Job.NeedsDelegatePrompt ? L["Next"].Value : L["Print"].Value;

                builder.OpenComponent<PolicyActionsOptOut>(32);
                builder.AddComponentParameter(33, "Job", Job);
                builder.AddComponentParameter(34, "PrintButtonText", buttonText);
                builder.AddComponentParameter(35, "OnPrint", EventCallback.Factory.Create(this, AcceptPoliciesAsync));
                builder.AddComponentParameter(36, "OnCancel", onCancel);
                builder.CloseComponent();
            }
            else if (Job.NeedsDelegatePrompt)
            {
                builder.OpenComponent<JobDelegates>(37);
                builder.AddComponentParameter(38, "Job", Job);
                builder.AddComponentParameter(39, "OnSubmit", EventCallback.Factory.Create(this, SubmitAsync));
                builder.AddComponentParameter(40, "OnCancel", onCancel);
                builder.CloseComponent();
            }

            builder.CloseElement();
        }

        protected override void OnInitialized()
        {
            var jobId = new ManagedJobId(Bucket, Printer, JobId);

            if (JobCache.TryGetJob(jobId, out var job))
            {
                Job = job;

                // Any missing link in the rule chain counts as do-not-print being off.
                IsDoNotPrintEnabled = job.PolicyAppliedRules?.Actions?.DoNotPrint?.Value ?? false;
                // The null-forgiving operators depend on the short-circuit: the chain is read only
                // when IsDoNotPrintEnabled is true, and that is true only when the chain down to
                // DoNotPrint was non-null.
                IsDoNotPrintForced = IsDoNotPrintEnabled && !job.PolicyAppliedRules!.Actions!.DoNotPrint!.UserCanOverride;

                // A policy counts only when it is both active and overrideable. For example,
                // Monochrome with Value true and UserCanOverride false, and Duplex and Economode
                // null, gives false.
                HasOverrideablePolicyActions = (job.PolicyAppliedRules?.Actions?.Monochrome?.Value == true && job.PolicyAppliedRules.Actions.Monochrome.UserCanOverride) ||
                    (job.PolicyAppliedRules?.Actions?.Duplex?.Value == true && job.PolicyAppliedRules.Actions.Duplex.UserCanOverride) ||
                    (job.PolicyAppliedRules?.Actions?.Economode?.Value == true && job.PolicyAppliedRules.Actions.Economode.UserCanOverride);
            }
        }

        /// <summary>
        /// Rebuilt from the route parameters on each use, so it matches the route template. It is
        /// the key each NotifyEvent call sends.
        /// </summary>
        private string Uri => $"/jobPrompt/{Bucket}/{Printer}/{JobId}";

        private async Task CancelAsync()
        {
            Logger.LogDebug("Job prompt canceled by user");
            if (Job is not null)
            {
                Job.IsCanceled = true;
            }

            // The notification is fire-and-forget, and its null payload marks a cancel. _notified
            // is set before the window closes so Dispose does not notify a second time.
            _ = UIWaitNotifier.NotifyEvent(Uri, null, "close");
            _notified = true;

            await JSRuntime.InvokeAsync<string>("close");
        }

        private async Task RetryAsync()
        {
            Logger.LogDebug("Job prompt retried by user");
            if (Job is not null)
            {
                // The same close notification as a cancel; the job flag is what tells it apart as
                // a retry.
                Job.IsInErrorPopupRetry = true;
            }

            _ = UIWaitNotifier.NotifyEvent(Uri, null, "close");
            _notified = true;

            await JSRuntime.InvokeAsync<string>("close");
        }

        private async Task SubmitAsync()
        {
            // The non-null payload is the only thing that separates a submit from a cancel or
            // retry in the notification.
            _ = UIWaitNotifier.NotifyEvent(Uri, new object(), "close");
            _notified = true;

            await JSRuntime.InvokeAsync<string>("close");
        }

        private async Task OverrideDoNotPrintAsync()
        {
            // This is reached only from the warning dialog, which renders only when Job is
            // non-null. With no later step the job is submitted at once; otherwise the flag drops
            // the warning and the re-render shows the next matching dialog.
            if (!HasOverrideablePolicyActions && !Job!.NeedsDelegatePrompt)
            {
                await SubmitAsync();
            }
            else
            {
                IgnoreDoNotPrint = true;
                StateHasChanged();
            }
        }

        private async Task AcceptPoliciesAsync()
        {
            // As with the warning, this submits at once when no delegate step follows; otherwise
            // it re-renders into the delegate dialog.
            if (!Job!.NeedsDelegatePrompt)
            {
                await SubmitAsync();
            }
            else
            {
                PoliciesAccepted = true;
                StateHasChanged();
            }
        }

        /// <summary>
        /// Set by every handler that ends the prompt and by Dispose itself, so the page notifies at
        /// most once.
        /// </summary>
        private bool _notified = false;

        public void Dispose()
        {
            // A handler already closed the prompt and sent its own notification.
            if (_notified)
            {
                return;
            }

            // The component was disposed without any handler running, for example when the window
            // was closed directly, so this is treated as a cancel with a null payload.
            Logger.LogDebug("Job prompt closed by user");
            if (Job is not null)
            {
                Job.IsCanceled = true;
            }

            _ = UIWaitNotifier.NotifyEvent(Uri, null, "close");
            _notified = true;
        }
    }
}
