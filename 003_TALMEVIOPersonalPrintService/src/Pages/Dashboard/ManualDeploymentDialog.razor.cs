/*
 * Renders a large static modal that registers a pending manual-deployment device with a code the
 * user types, and on success shows the proxy URL and client secret with copy buttons. The owner
 * first calls SetPrinter to pick the device and reset the dialog. The Register button then runs
 * RegisterAsync, which sends the request through the system-service IPC, moves the state to
 * complete or failed and raises OnDeployed on success. The private state field alone decides which
 * body sections render and whether Register is enabled. The copy buttons pass the shown values to
 * a JavaScript function named copyToClipboard.
 */
using TALMEVIO.Gateway.API.Models.Client;
using TALMEVIO.Gateway.API.Models.MFP;
using TALMEVIO.PersonalPrint.Service.Areas.User.IPC;
using TALMEVIO.PersonalPrint.Service.Configuration;
using TALMEVIO.PersonalPrint.Service.Models.Gateway.MFP;
using TALMEVIO.PersonalPrint.Service.Models.PrinterManagement;
using TALMEVIO.PersonalPrint.Service.Shared;
using TALMEVIO.Logging.Structured;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Options;
using Microsoft.JSInterop;

namespace TALMEVIO.PersonalPrint.Service.Pages.Dashboard
{
    public class ManualDeploymentDialog : ComponentBase
    {
        /// <summary>
        /// Assigned by the reference capture at the end of BuildRenderTree each time the modal
        /// component renders.
        /// </summary>
        private ConfirmationModalDialog _dialog = default!;
        /// <summary>
        /// Null until SetPrinter runs; while null, the header and body fragments render nothing and
        /// RegisterAsync logs an error and returns.
        /// </summary>
        private PendingManualDeployment? _printer;
        /// <summary>
        /// WaitingOnCode is the first member, so it is the default value of the state field before
        /// SetPrinter runs.
        /// </summary>
        private enum DeploymentState
        {
            WaitingOnCode,
            Registering,
            RegistrationComplete,
            RegistrationFailed,
        }
        private DeploymentState _state;
        /// <summary>
        /// Shown under the failure alert only when non-empty; it holds either the error description
        /// from the IPC result or an exception message.
        /// </summary>
        private string? _errorMessage;

        /// <summary>
        /// Set only by a successful registration and cleared by SetPrinter and at the start of
        /// every attempt, so it never outlives the attempt that produced it.
        /// </summary>
        private string? _url;

        /// <summary>
        /// Same lifetime as the URL field; this value is rendered into a read-only input only in
        /// the RegistrationComplete state.
        /// </summary>
        private string? _clientSecret;

        /// <summary>
        /// One Ok button labelled Close is the modal's only built-in option; its label is a literal
        /// and is not passed through the localizer.
        /// </summary>
        private List<ConfirmationDialogOption> _dialogOptions = new()
        {
            new ConfirmationDialogOption()
            {
                ButtonType = ConfirmationButtonType.Ok,
                ButtonLabel = "Close"
            }
        };

        /// <summary>
        /// Forwarded to the modal as its OnOptionChosenAsync parameter, so the owner handles the
        /// Close button.
        /// </summary>
        [Parameter]
        public EventCallback<ConfirmationDialogEventArgs> OnOptionChosenAsync { get; set; }

        /// <summary>
        /// Raised with the registered device only after the state, secret and URL are set, and
        /// before the final re-render.
        /// </summary>
        [Parameter]
        public EventCallback<PendingManualDeployment> OnDeployed { get; set; }

        [Inject]
        private ILogger<ManualDeploymentDialog> Logger { get; set; } = default!;

        [Inject]
        private IStringLocalizer<Localization> L { get; set; } = default!;

        [Inject]
        private IJSRuntime JSRuntime { get; set; } = default!;

        [Inject]
        private IOptionsMonitor<GeneralServiceConfig> GeneralConfig { get; set; } = default!;

        [Inject]
        private ISystemServiceIpc SystemServiceIpc { get; set; } = default!;

        /// <summary>
        /// Fixed id handed to the modal as its DialogId parameter.
        /// </summary>
        public string DialogId { get; } = "manual-deployment-dialog";

        /// <summary>
        /// Bound to the code input with an onchange binder, so it updates when the browser commits
        /// the input, not on every keystroke; SetPrinter resets it to empty.
        /// </summary>
        private string Code { get; set; } = string.Empty;

        /// <summary>
        /// Sequence numbers are hard-coded per call site; Blazor's diffing compares them between
        /// renders, so each call site needs its own constant number, while gaps in the numbering do
        /// no harm.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<ConfirmationModalDialog>(0);
            builder.AddComponentParameter(1, "DialogId", DialogId);
            builder.AddComponentParameter(2, "DialogSize", DialogSize.Large);
            builder.AddComponentParameter(3, "Static", true);
            builder.AddComponentParameter(4, "Options", _dialogOptions);
            builder.AddComponentParameter(5, "OnOptionChosenAsync", EventCallback.Factory.Create<ConfirmationDialogEventArgs>(this, OnOptionChosenAsync));
            // The fragment reads the printer field at render time, so the header follows whatever
            // SetPrinter last set.
            builder.AddAttribute(6, "HeaderContent", (RenderFragment)(header =>
            {
                if (_printer == null)
                    return;
                header.OpenElement(7, "h1");
                header.AddAttribute(8, "class", "modal-title");
                // The localized template must keep the {0} placeholder, because string.Format
                // fills it with the printer name.
                header.AddContent(9, string.Format(L["Deploy {0}"], _printer.PrinterName));
                header.CloseElement();
            }));
            builder.AddAttribute(10, "BodyContent", (RenderFragment)(body =>
            {
                if (_printer == null)
                    return;
                body.OpenElement(11, "div");
                body.AddAttribute(12, "class", "d-flex flex-column overflow-auto");

                body.OpenElement(13, "span");
                body.AddAttribute(14, "class", "manual-deployment-details");
                body.AddContent(15, (string)L["Server"]);
                body.AddContent(16, ": ");
                body.AddContent(17, _printer.Server);
                body.CloseElement();

                body.OpenElement(19, "span");
                body.AddAttribute(20, "class", "manual-deployment-details");
                body.AddContent(21, (string)L["ID"]);
                body.AddContent(22, ": ");
                body.AddContent(23, _printer.DeviceUniqueId);
                body.CloseElement();

                body.OpenElement(25, "p");
                body.AddAttribute(26, "class", "my-3");
                body.AddContent(27, (string)L["Enter the deployment registration code for the device."]);
                body.CloseElement();

                body.OpenElement(29, "div");
                body.AddAttribute(30, "class", "d-flex flex-row w-100");
                body.OpenElement(31, "input");
                body.AddAttribute(32, "type", "text");
                body.AddAttribute(33, "id", "deployment-code");
                body.AddAttribute(34, "name", "deployment-code");
                body.AddAttribute(35, "class", "p-1 flex-grow-1 flex-shrink-1");
                body.AddAttribute(36, "aria-required", "true");
                // The value attribute, the onchange binder and SetUpdatesAttributeName together
                // form a two-way binding; the last call tells the renderer that the event updates
                // the value attribute.
                body.AddAttribute(37, "value", BindConverter.FormatValue(Code));
                body.AddAttribute(38, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => Code = value, Code));
                body.SetUpdatesAttributeName("value");
                body.CloseElement();
                body.CloseElement();

                body.OpenElement(40, "div");
                body.AddAttribute(41, "class", "d-flex flex-row w-100 my-3");
                body.OpenElement(42, "div");
                body.AddAttribute(43, "class", "d-flex flex-column flex-grow-1 flex-shrink-1 mr-2");
                body.OpenElement(44, "button");
                body.AddAttribute(45, "class", "btn btn-primary btn-block");
                body.AddAttribute(46, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, RegisterAsync));
                // Disabled while a request runs and after success; in WaitingOnCode or
                // RegistrationFailed the user can press it again, which lets a failed attempt be
                // retried with a new code.
                body.AddAttribute(47, "disabled", _state is DeploymentState.Registering or DeploymentState.RegistrationComplete);
                if (_state == DeploymentState.Registering)
                {
                    // Spinner markup is added only during Registering, together with the
                    // Registering label.
                    body.AddMarkupContent(48, "<span class=\"spinner-border spinner-border-sm\" role=\"status\" aria-hidden=\"true\"></span>\n<span class=\"sr-only\"></span>");
                    body.AddContent(49, (string)L["Registering"]);
                }
                else if (_state == DeploymentState.RegistrationComplete)
                {
                    body.AddContent(50, (string)L["Registered"]);
                }
                else
                {
                    body.AddContent(51, (string)L["Register"]);
                }
                body.CloseElement();
                body.CloseElement();
                body.CloseElement();

                // The success and warning alerts, the URL and the client secret render only in
                // RegistrationComplete.
                if (_state == DeploymentState.RegistrationComplete)
                {
                    body.AddMarkupContent(52, "<div class=\"alert alert-success m-3\" role=\"alert\"><span>MFP registration completed successfully.</span></div>");
                    // This text is raw English markup and is not localized, unlike the labels
                    // around it.
                    body.AddMarkupContent(53, "<div class=\"alert alert-warning m-3\" role=\"alert\"><span>Warning: The values below are sensitive and should be treated as a password. The values will only be displayed a single time.</span></div>");

                    body.OpenElement(54, "div");
                    body.AddAttribute(55, "class", "d-flex flex-row flex-grow-0 flex-shrink-0");
                    body.OpenElement(56, "span");
                    body.AddAttribute(57, "class", "font-weight-bold");
                    body.AddContent(58, (string)L["URL"]);
                    body.AddContent(59, ":");
                    body.CloseElement();
                    body.CloseElement();

                    body.OpenElement(61, "div");
                    body.AddAttribute(62, "class", "d-flex flex-row flex-grow-0 flex-shrink-0 w-100");
                    body.OpenElement(63, "input");
                    body.AddAttribute(64, "type", "text");
                    body.AddAttribute(65, "readonly", "readonly");
                    body.AddAttribute(66, "class", "p-1 flex-grow-1 flex-shrink-1 mr-2");
                    // Read-only, so the user can select or copy the URL but not change it; the
                    // button beside it copies the same field.
                    body.AddAttribute(67, "value", _url);
                    body.CloseElement();
                    body.OpenElement(69, "button");
                    body.AddAttribute(70, "class", "btn btn-outline-primary");
                    body.AddAttribute(71, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CopyUrlAsync));
                    body.AddMarkupContent(72, "<span class=\"oi oi-clipboard mr-1\"></span>");
                    body.OpenElement(73, "span");
                    body.AddContent(74, (string)L["Copy to Clipboard"]);
                    body.CloseElement();
                    body.CloseElement();
                    body.CloseElement();

                    body.OpenElement(76, "div");
                    body.AddAttribute(77, "class", "d-flex flex-row flex-grow-0 flex-shrink-0 mt-3");
                    body.OpenElement(78, "span");
                    body.AddAttribute(79, "class", "font-weight-bold");
                    body.AddContent(80, (string)L["Client Secret"]);
                    body.AddContent(81, ":");
                    body.CloseElement();
                    body.CloseElement();

                    body.OpenElement(83, "div");
                    body.AddAttribute(84, "class", "d-flex flex-row flex-grow-0 flex-shrink-0 w-100");
                    body.OpenElement(85, "input");
                    body.AddAttribute(86, "type", "text");
                    body.AddAttribute(87, "readonly", "readonly");
                    body.AddAttribute(88, "class", "p-1 flex-grow-1 flex-shrink-1 mr-2");
                    // The secret stays in this input until SetPrinter or a new attempt clears the
                    // field and the component re-renders.
                    body.AddAttribute(89, "value", _clientSecret);
                    body.CloseElement();
                    body.OpenElement(91, "button");
                    body.AddAttribute(92, "class", "btn btn-outline-primary");
                    body.AddAttribute(93, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CopyClientSecretAsync));
                    body.AddMarkupContent(94, "<span class=\"oi oi-clipboard mr-1\"></span>");
                    body.OpenElement(95, "span");
                    body.AddContent(96, (string)L["Copy to Clipboard"]);
                    body.CloseElement();
                    body.CloseElement();
                    body.CloseElement();
                }

                // Failure block: fixed generic text, plus the specific message when one was
                // captured.
                if (_state == DeploymentState.RegistrationFailed)
                {
                    body.OpenElement(97, "div");
                    body.AddAttribute(98, "class", "d-flex flex-row flex-grow-0 flex-shrink-0");
                    body.OpenElement(99, "div");
                    body.AddAttribute(100, "class", "alert alert-danger m-3");
                    body.AddAttribute(101, "role", "alert");
                    body.AddMarkupContent(102, "<span>Failed to complete registration of the device using the provided code. Please verify your code is correct and try again.</span>");
                    if (!string.IsNullOrEmpty(_errorMessage))
                    {
                        // AddContent below encodes the error message as text, unlike the markup
                        // calls around it, so an error string is never parsed as HTML.
                        body.AddMarkupContent(103, "<br>\n<br>");
                        body.OpenElement(104, "span");
                        body.AddContent(105, _errorMessage);
                        body.CloseElement();
                    }
                    body.CloseElement();
                    body.CloseElement();
                }

                body.CloseElement();
            }));
            builder.AddComponentReferenceCapture(106, value => _dialog = (ConfirmationModalDialog)value);
            builder.CloseComponent();
        }

        /// <summary>
        /// Clears every per-attempt field before switching devices, so opening the dialog for
        /// device B after registering device A does not show A's secret or state; StateHasChanged
        /// queues a render because the owner calls this outside the component's own event handling.
        /// </summary>
        internal void SetPrinter(PendingManualDeployment p)
        {
            _clientSecret = null;
            _url = null;
            _errorMessage = null;
            _state = DeploymentState.WaitingOnCode;
            _printer = p;
            Code = string.Empty;
            StateHasChanged();
        }

        private async Task RegisterAsync()
        {
            // Guard for a Register click when no device has been set.
            if (_printer == null)
            {
                Logger.LogError("Cannot register null MFP for manual deployment");
                return;
            }

            // Kept in a local variable so OnDeployed, which runs after the await, receives the
            // device this request was built for even if SetPrinter replaces the field in the
            // meantime.
            var printer = _printer;
            _clientSecret = null;
            _url = null;
            _errorMessage = null;
            _state = DeploymentState.Registering;
            // Rendering here, before the await, shows the spinner and disables the button while
            // the IPC call is in flight.
            StateHasChanged();

            // The code is sent exactly as typed, without trimming; an empty code is still sent.
            var request = new MfpManualRegistrationRequest()
            {
                DeviceUniqueId = printer.DeviceUniqueId,
                Code = Code,
                UseDeviceFlow = true,
            };

            // Adds the printer name and device id to every log entry written inside this method;
            // the scope is disposed when the method returns.
            using var logScope = Logger.WithProperty("printerName", _printer.FullPrinterName)
                .WithProperty("deviceUniqueId", _printer.DeviceUniqueId)
                .BeginScope();
            try
            {
                Logger.LogInformation("Attempting to register MFP for manual deployment");
                var result = await SystemServiceIpc.RegisterManualDeploymentAsync(request);
                // Success is decided only by a non-empty client secret; any other result counts as
                // a failure, even when no error object came back.
                if (!string.IsNullOrEmpty(result.Registration?.ClientSecret))
                {
                    Logger.LogInformation("Successfully completed MFP registration for manual deployment");
                    _state =DeploymentState.RegistrationComplete;
                    _clientSecret = result.Registration.ClientSecret;
                    _url = result.Registration.MfpProxyUrl!.ToString();
                    // Report up the deployment was successful
                    await OnDeployed.InvokeAsync(printer);
                }
                else
                {
                    // The error fields are logged as structured properties; each is null when the
                    // result carries no error object.
                    Logger.WithProperty("error", result.Error?.Error)
                        .WithProperty("errorCode", result.Error?.ErrorCode)
                        .WithProperty("errorDescription", result.Error?.ErrorDescription)
                        .LogError("Failed to register MFP for manual deployment");
                    _state = DeploymentState.RegistrationFailed;
                    // Null when there is no error object, in which case only the generic failure
                    // text is shown.
                    _errorMessage = result.Error?.ErrorDescription;
                }
            }
            catch (Exception ex)
            {
                // Any exception from the IPC call lands here, sets the failed state and shows the
                // exception message to the user.
                _state = DeploymentState.RegistrationFailed;
                Logger.LogError(ex, "Failed to register MFP for manual deployment due to exception");
                _errorMessage = ex.Message;
            }

            // A single render after either outcome shows the success details or the failure alert
            // and re-enables or keeps disabling the button.
            StateHasChanged();
        }

        /// <summary>
        /// Does nothing before a successful registration; the bool returned by the JavaScript call
        /// is awaited but not used.
        /// </summary>
        private async Task CopyUrlAsync()
        {
            if (_url == null)
                return;
            await JSRuntime.InvokeAsync<bool>("copyToClipboard", _url);
        }

        /// <summary>
        /// Same guard and clipboard call as CopyUrlAsync, applied to the client secret.
        /// </summary>
        private async Task CopyClientSecretAsync()
        {
            if (_clientSecret == null)
                return;
            await JSRuntime.InvokeAsync<bool>("copyToClipboard", _clientSecret);
        }
    }
}
