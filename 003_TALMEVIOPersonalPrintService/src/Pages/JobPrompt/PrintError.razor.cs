/*
 * Shows why a job failed to print, with Retry, Close and Cancel buttons, each forwarding to the
 * parent's matching callback. OnInitialized takes the headline from the job's status message and
 * the extended text from printing configuration. A configured custom message wins; otherwise the
 * job's extended status is used only when extended messages are enabled, and empty text is used if
 * not. Both texts are passed through the localizer, so they are looked up as keys and, under the
 * usual resource-based localizer, shown as given when no entry exists.
 */
using System.Threading.Tasks;
using TALMEVIO.PersonalPrint.Service.Models.Print;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Options;

namespace TALMEVIO.PersonalPrint.Service.Pages.JobPrompt;

public class PrintError : ComponentBase
{
    /// <summary>
    /// Must be set before initialization; OnInitialized reads its status message without a null
    /// check.
    /// </summary>
    [Parameter] public ManagedJob Job { get; set; }

    [Parameter] public EventCallback OnCancel { get; set; }

    [Parameter] public EventCallback OnRetry { get; set; }

    [Parameter] public EventCallback OnDismiss { get; set; }

    /// <summary>
    ///     The message to be displayed to the user. This makes up the bulk of the content.
    /// </summary>
    public string Message { get; set; }

    /// <summary>
    ///     An extended version of the message providing additional context. This may be empty.
    /// </summary>
    public string ExtendedMessage { get; set; }

    /// <summary>
    /// CurrentValue is read once in OnInitialized, so a configuration change affects the next error
    /// prompt, not one already open.
    /// </summary>
    [Inject] private IOptionsMonitor<Configuration.Printing.PrintingConfiguration> PrintingConfig { get; set; }

    [Inject] private IStringLocalizer<Localization> L { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "id", "error-printing");
        builder.AddAttribute(2, "class", "mt-3 d-flex flex-column flex-grow-1 overflow-hidden");

        // Header
        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "flex-grow-0 flex-shrink-0");
        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "d-flex flex-row align-items-center");
        builder.AddMarkupContent(7, "<i class=\"policy-icon mr-3\"></i>\n            ");
        builder.OpenElement(8, "div");
        builder.AddAttribute(9, "class", "d-flex flex-column flex-grow-1 flex-shrink-1");
        builder.OpenElement(10, "h3");
        builder.AddContent(11, L["Print Error"].Value);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.AddMarkupContent(12, "\n    ");
        builder.OpenElement(13, "p");
        builder.AddAttribute(14, "class", "flex-grow-0 flex-shrink-0 mt-2 annotation");
        builder.AddContent(15, L["An error was encountered while attempting to print this job."].Value);
        builder.CloseElement();

        // Messages
        builder.AddMarkupContent(16, "\n\n    ");
        builder.OpenElement(17, "div");
        builder.AddAttribute(18, "class", "d-flex flex-column flex-grow-1 flex-shrink-1 overflow-auto surface-2 feature-item");
        builder.OpenElement(19, "h4");
        builder.AddAttribute(20, "class", "surface-3 feature-item");
        // Message is used as a localization key.
        builder.AddContent(21, L[Message].Value);
        builder.CloseElement();
        builder.AddMarkupContent(22, "\n        ");
        builder.OpenElement(23, "p");
        builder.AddAttribute(24, "class", "m-2 preserve-whitespace");
        // preserve-whitespace keeps the layout of multi-line extended messages.
        builder.AddContent(25, L[ExtendedMessage].Value);
        builder.CloseElement();
        builder.CloseElement();

        // Buttons
        builder.AddMarkupContent(26, "\n\n    ");
        builder.OpenElement(27, "div");
        builder.AddAttribute(28, "class", "flex-grow-0 flex-shrink-0 d-flex flex-row my-3");

        // Retry, Close and Cancel only invoke OnRetry, OnDismiss and OnCancel. What each outcome
        // does to the job is decided by the parent.
        builder.OpenElement(29, "button");
        builder.AddAttribute(30, "class", "btn btn-primary btn-block flex-grow-1 flex-shrink-1 mr-2 my-1");
        builder.AddAttribute(31, "title", L["Resubmit this job."].Value);
        builder.AddAttribute(32, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, RetryAsync));
        builder.AddContent(33, L["Retry"].Value);
        builder.CloseElement();

        builder.AddMarkupContent(34, "\n        ");
        builder.OpenElement(35, "button");
        builder.AddAttribute(36, "class", "btn btn-primary btn-block flex-grow-1 flex-shrink-1 mr-2 my-1");
        builder.AddAttribute(37, "title", L["Close this window and continue with default job processing."].Value);
        builder.AddAttribute(38, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, DismissAsync));
        builder.AddContent(39, L["Close"].Value);
        builder.CloseElement();

        builder.AddMarkupContent(40, "\n        ");
        builder.OpenElement(41, "button");
        builder.AddAttribute(42, "class", "btn btn-danger btn-block flex-grow-1 flex-shrink-1 ml-2 my-1");
        builder.AddAttribute(43, "title", L["Cancel this job."].Value);
        builder.AddAttribute(44, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CancelAsync));
        builder.AddContent(45, L["Cancel"].Value);
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Both message properties are set here, before the first render, and are not refreshed if Job
    /// changes later.
    /// </summary>
    protected override void OnInitialized()
    {
        base.OnInitialized();

        Message = Job.StatusMessage;
        ExtendedMessage = GetExtendedErrorMessage();
    }

    /// <summary>
    /// Precedence: a non-empty custom message from configuration, then the job's extended status if
    /// extended messages are enabled, otherwise an empty string.
    /// </summary>
    private string GetExtendedErrorMessage()
    {
        var cfg = PrintingConfig.CurrentValue.Error.PrintingErrorPopup;
        if (!string.IsNullOrEmpty(cfg.CustomExtendedErrorMsg)) return cfg.CustomExtendedErrorMsg;

        return !cfg.DisplayExtendedErrorMsgs ? string.Empty : Job.ExtendedStatusMessage;
    }

    private async Task CancelAsync()
    {
        await OnCancel.InvokeAsync();
    }

    private async Task RetryAsync()
    {
        await OnRetry.InvokeAsync();
    }

    /// <summary>
    /// Backs the Close button.
    /// </summary>
    private async Task DismissAsync()
    {
        await OnDismiss.InvokeAsync();
    }
}
