/*
 * Renders the system-service part of the configuration editor as a two-column form over the
 * ConfigModel passed in as Model, with two certificate path fields below it. Port fields use
 * LimitedIntegerInput with one shared limit object and report back through value and error
 * callbacks. The three time fields bind to string proxies whose setters parse with
 * TimeSpan.TryParse and write the model only on success. Checkbox and path fields bind straight to
 * the model. Field text and error messages live in the private InputModel, which OnParametersSet
 * refills from the model, and each non-empty error renders as an alert under its field.
 */
using System;
using TALMEVIO.Gateway.API.Models.Limits;
using TALMEVIO.PersonalPrint.Service.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;

namespace TALMEVIO.PersonalPrint.Service.Pages.Config
{
    /// <summary>
    /// Accepted edits are written straight into the ConfigModel instance passed as Model, so
    /// whoever holds that instance sees each change at once; this component raises no change event
    /// of its own.
    /// </summary>
    public class SystemConfig : ComponentBase
    {
        /// <inheritdoc />
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            // Each sequence number is a constant tied to its call site, and the numbers rise
            // through the method. The renderer diffs frames between renders by these numbers, so
            // keep them unique, including the ones inside the conditional alert blocks.
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "class", "flex-grow-1 flex-shrink-1 d-flex flex-column mt-3");

            __builder.OpenElement(2, "p");
            __builder.AddAttribute(3, "class", "annotation");
            // The asterisk legend explains the '*' added to the labels of the API port, IPP port,
            // update interval and LPR port, the fields that need a service restart.
            __builder.AddMarkupContent(4, "<span class=\"font-weight-bold\">*</span> - ");
            __builder.AddContent(5, L["Indicates system service restart required for field change."].Value);
            __builder.CloseElement();
            __builder.AddMarkupContent(6, "\n");

            // Row of two columns: the left holds API port, IPP port, conformance and update
            // interval, and the right holds LPR port and the two LPR timeouts.
            __builder.OpenElement(7, "div");
            __builder.AddAttribute(8, "class", "d-flex flex-row");

            __builder.OpenElement(9, "div");
            __builder.AddAttribute(10, "class", "d-flex flex-column flex-grow-1 flex-shrink-1");

            // API port
            __builder.OpenElement(11, "div");
            __builder.AddAttribute(12, "id", "system-api-port");
            __builder.AddAttribute(13, "class", "mr-auto");
            __builder.AddAttribute(14, "title", L["The port used by the system service for general HTTPS API requests (bound to localhost only)."].Value);
            __builder.OpenElement(15, "label");
            __builder.AddContent(16, L["API Port"].Value);
            __builder.AddContent(17, "*");
            __builder.CloseElement();
            __builder.AddMarkupContent(18, "\n");
            // The child gets the shared PortLimits and reports an accepted number through
            // ValueChanged and a message through ErrorChanged. Both callbacks are created with
            // this component as receiver, so it re-renders after each one.
            __builder.OpenComponent<LimitedIntegerInput>(19);
            __builder.AddComponentParameter(20, nameof(LimitedIntegerInput.Value), Model.System.Port);
            __builder.AddComponentParameter(21, nameof(LimitedIntegerInput.Limits), PortLimits);
            __builder.AddComponentParameter(22, nameof(LimitedIntegerInput.ValueChanged), EventCallback.Factory.Create<int>(this, ApiPortChanged));
            __builder.AddComponentParameter(23, nameof(LimitedIntegerInput.ErrorChanged), EventCallback.Factory.Create<string>(this, ApiPortErrorChanged));
            __builder.CloseComponent();
            // The alert shows only while ApiPortErrorChanged has left a non-empty message;
            // ApiPortChanged sets it back to null, which removes the alert.
            if (!string.IsNullOrEmpty(_inputModel.ApiPortError))
            {
                __builder.OpenElement(24, "div");
                __builder.AddAttribute(25, "class", "alert alert-danger my-3");
                __builder.AddAttribute(26, "role", "alert");
                __builder.AddContent(27, _inputModel.ApiPortError);
                __builder.CloseElement();
            }
            __builder.CloseElement();
            __builder.AddMarkupContent(28, "\n");

            // IPP port
            __builder.OpenElement(29, "div");
            __builder.AddAttribute(30, "id", "system-ipp-port");
            __builder.AddAttribute(31, "class", "mr-auto");
            __builder.AddAttribute(32, "title", L["The port used by the system service for IPP requests (bound to localhost only)."].Value);
            __builder.OpenElement(33, "label");
            __builder.AddContent(34, L["IPP Port"].Value);
            __builder.AddContent(35, "*");
            __builder.CloseElement();
            __builder.AddMarkupContent(36, "\n");
            // Same wiring as the API port, using the same PortLimits object but its own pair of
            // callbacks and its own error field.
            __builder.OpenComponent<LimitedIntegerInput>(37);
            __builder.AddComponentParameter(38, nameof(LimitedIntegerInput.Value), Model.System.IppPort);
            __builder.AddComponentParameter(39, nameof(LimitedIntegerInput.Limits), PortLimits);
            __builder.AddComponentParameter(40, nameof(LimitedIntegerInput.ValueChanged), EventCallback.Factory.Create<int>(this, IppPortChanged));
            __builder.AddComponentParameter(41, nameof(LimitedIntegerInput.ErrorChanged), EventCallback.Factory.Create<string>(this, IppPortErrorChanged));
            __builder.CloseComponent();
            if (!string.IsNullOrEmpty(_inputModel.IppPortError))
            {
                __builder.OpenElement(42, "div");
                __builder.AddAttribute(43, "class", "alert alert-danger my-3");
                __builder.AddAttribute(44, "role", "alert");
                __builder.AddContent(45, _inputModel.IppPortError);
                __builder.CloseElement();
            }
            __builder.CloseElement();
            __builder.AddMarkupContent(46, "\n");

            // IPP conformance
            __builder.OpenElement(47, "div");
            __builder.AddAttribute(48, "id", "system-ipp-conformance");
            __builder.AddAttribute(49, "class", "mt-3 mr-auto");
            __builder.AddAttribute(50, "title", L["Ensures that all incoming IPP requests strictly conform to the IPP RFC rules."].Value);
            __builder.OpenElement(51, "label");
            __builder.AddAttribute(52, "class", "selectable clickable px-2 py-1 my-0 mr-auto d-flex flex-row align-items-center");
            __builder.OpenElement(53, "input");
            __builder.AddAttribute(54, "type", "checkbox");
            // BindConverter formats the bool for the checked attribute. CreateBinder turns the
            // change event back into a bool and runs the setter lambda, which writes the model
            // directly with no validation.
            __builder.AddAttribute(55, "checked", BindConverter.FormatValue(Model.System.EnsureIppConformance));
            __builder.AddAttribute(56, "onchange", EventCallback.Factory.CreateBinder(this, (bool value) => Model.System.EnsureIppConformance = value, Model.System.EnsureIppConformance));
            // Tells the renderer that the browser changes 'checked' by itself, so the next diff
            // still sends the model's value instead of treating it as unchanged.
            __builder.SetUpdatesAttributeName("checked");
            __builder.CloseElement();
            __builder.AddMarkupContent(57, "\n");
            __builder.OpenElement(58, "span");
            __builder.AddAttribute(59, "class", "ml-2");
            __builder.AddContent(60, L["Ensure IPP Conformance"].Value);
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.AddMarkupContent(61, "\n");

            // Update interval
            __builder.OpenElement(62, "div");
            __builder.AddAttribute(63, "id", "system-update-interval");
            __builder.AddAttribute(64, "class", "mr-auto");
            __builder.AddAttribute(65, "title", L["The interval at which the system will automatically update information such as printers / drivers (Mac / Linux only) and policy rules and commands. The minimum allowed value is '00:01:00' (one minute)."].Value);
            __builder.OpenElement(66, "label");
            __builder.AddContent(67, L["Update Interval"].Value);
            __builder.AddContent(68, "*");
            __builder.CloseElement();
            __builder.AddMarkupContent(69, "\n");
            __builder.OpenElement(70, "input");
            __builder.AddAttribute(71, "class", "form-control");
            __builder.AddAttribute(72, "type", "text");
            // Binds to UpdateIntervalProxy, not to the model, so text that fails to parse stays in
            // the box while Model.System.UpdateInterval keeps its last valid value.
            __builder.AddAttribute(73, "value", BindConverter.FormatValue(UpdateIntervalProxy));
            __builder.AddAttribute(74, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => UpdateIntervalProxy = value, UpdateIntervalProxy));
            __builder.SetUpdatesAttributeName("value");
            __builder.CloseElement();
            if (!string.IsNullOrEmpty(_inputModel.UpdateIntervalError))
            {
                __builder.OpenElement(75, "div");
                __builder.AddAttribute(76, "class", "alert alert-danger my-3");
                __builder.AddAttribute(77, "role", "alert");
                __builder.AddContent(78, _inputModel.UpdateIntervalError);
                __builder.CloseElement();
            }
            __builder.CloseElement();

            // Closes the left column; the right column starts next.
            __builder.CloseElement();
            __builder.AddMarkupContent(79, "\n");

            __builder.OpenElement(80, "div");
            __builder.AddAttribute(81, "class", "d-flex flex-column flex-grow-1 flex-shrink-1");

            // LPR port
            __builder.OpenElement(82, "div");
            __builder.AddAttribute(83, "id", "system-lpr-port");
            __builder.AddAttribute(84, "class", "mr-auto");
            __builder.AddAttribute(85, "title", L["The port used by the system service for LPR requests on Windows (bound to localhost only). Only used if the PPMLPR keyword is enabled via drvstart.ini."].Value);
            __builder.OpenElement(86, "label");
            __builder.AddContent(87, L["LPR Port"].Value);
            // Unlike the other port labels, the asterisk here is followed by a space and a
            // localized platform note.
            __builder.AddContent(88, "* ");
            __builder.AddContent(89, L["(Windows only)"].Value);
            __builder.CloseElement();
            __builder.AddMarkupContent(90, "\n");
            // Same port wiring as the left column, with LprPortChanged and LprPortErrorChanged as
            // its callbacks.
            __builder.OpenComponent<LimitedIntegerInput>(91);
            __builder.AddComponentParameter(92, nameof(LimitedIntegerInput.Value), Model.System.LprPort);
            __builder.AddComponentParameter(93, nameof(LimitedIntegerInput.Limits), PortLimits);
            __builder.AddComponentParameter(94, nameof(LimitedIntegerInput.ValueChanged), EventCallback.Factory.Create<int>(this, LprPortChanged));
            __builder.AddComponentParameter(95, nameof(LimitedIntegerInput.ErrorChanged), EventCallback.Factory.Create<string>(this, LprPortErrorChanged));
            __builder.CloseComponent();
            if (!string.IsNullOrEmpty(_inputModel.LprPortError))
            {
                __builder.OpenElement(96, "div");
                __builder.AddAttribute(97, "class", "alert alert-danger my-3");
                __builder.AddAttribute(98, "role", "alert");
                __builder.AddContent(99, _inputModel.LprPortError);
                __builder.CloseElement();
            }
            __builder.CloseElement();
            __builder.AddMarkupContent(100, "\n");

            // LPR server send timeout
            __builder.OpenElement(101, "div");
            __builder.AddAttribute(102, "id", "lpr-server-send-timeout");
            __builder.AddAttribute(103, "class", "mr-auto");
            __builder.AddAttribute(104, "title", L["The amount of time to allow for LPR Server TCP send operations when the PPMLPR keyword is enabled via drvstart.ini."].Value);
            __builder.OpenElement(105, "label");
            __builder.AddContent(106, L["LPR Server Send Timeout"].Value);
            __builder.CloseElement();
            __builder.AddMarkupContent(107, "\n");
            __builder.OpenElement(108, "input");
            __builder.AddAttribute(109, "class", "form-control");
            __builder.AddAttribute(110, "type", "text");
            // Same proxy pattern as the update interval. This label has no '*', so it is not
            // marked as needing a restart.
            __builder.AddAttribute(111, "value", BindConverter.FormatValue(LprSendTimeoutProxy));
            __builder.AddAttribute(112, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => LprSendTimeoutProxy = value, LprSendTimeoutProxy));
            __builder.SetUpdatesAttributeName("value");
            __builder.CloseElement();
            if (!string.IsNullOrEmpty(_inputModel.LprSendTimeoutError))
            {
                __builder.OpenElement(113, "div");
                __builder.AddAttribute(114, "class", "alert alert-danger my-3");
                __builder.AddAttribute(115, "role", "alert");
                __builder.AddContent(116, _inputModel.LprSendTimeoutError);
                __builder.CloseElement();
            }
            __builder.CloseElement();
            __builder.AddMarkupContent(117, "\n");

            // LPR server receive timeout
            __builder.OpenElement(118, "div");
            __builder.AddAttribute(119, "id", "lpr-server-receive-timeout");
            __builder.AddAttribute(120, "class", "mr-auto");
            __builder.AddAttribute(121, "title", L["The amount of time to allow for LPR Server TCP receive operations when the PPMLPR keyword is enabled via drvstart.ini."].Value);
            __builder.OpenElement(122, "label");
            __builder.AddContent(123, L["LPR Server Receive Timeout"].Value);
            __builder.CloseElement();
            __builder.AddMarkupContent(124, "\n");
            __builder.OpenElement(125, "input");
            __builder.AddAttribute(126, "class", "form-control");
            __builder.AddAttribute(127, "type", "text");
            // Proxy for the receive timeout; it shares its error wording with the send timeout but
            // has its own error field and alert.
            __builder.AddAttribute(128, "value", BindConverter.FormatValue(LprReceiveTimeoutProxy));
            __builder.AddAttribute(129, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => LprReceiveTimeoutProxy = value, LprReceiveTimeoutProxy));
            __builder.SetUpdatesAttributeName("value");
            __builder.CloseElement();
            if (!string.IsNullOrEmpty(_inputModel.LprReceiveTimeoutError))
            {
                __builder.OpenElement(130, "div");
                __builder.AddAttribute(131, "class", "alert alert-danger my-3");
                __builder.AddAttribute(132, "role", "alert");
                __builder.AddContent(133, _inputModel.LprReceiveTimeoutError);
                __builder.CloseElement();
            }
            __builder.CloseElement();

            // Closes the right column, then the two-column row, so the certificate paths below
            // span the full width, each taking half of it.
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.AddMarkupContent(134, "\n");

            // Linux public certificate path
            __builder.OpenElement(135, "div");
            __builder.AddAttribute(136, "id", "system-linux-public-cert-path");
            __builder.AddAttribute(137, "class", "w-50 mr-auto");
            __builder.AddAttribute(138, "title", L["Defines the path at which the system service will generate its public HTTPS certificate for Linux systems so that proper trust can be established with user service instances."].Value);
            __builder.OpenElement(139, "label");
            __builder.AddContent(140, L["Linux Public Cert Path"].Value);
            __builder.CloseElement();
            __builder.AddMarkupContent(141, "\n");
            __builder.OpenElement(142, "input");
            __builder.AddAttribute(143, "class", "form-control");
            __builder.AddAttribute(144, "type", "text");
            // Binds straight to the Linux path on the model, so any text, empty included, is
            // stored without checks.
            __builder.AddAttribute(145, "value", BindConverter.FormatValue(Model.System.Linux.PublicCertificatePath));
            __builder.AddAttribute(146, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => Model.System.Linux.PublicCertificatePath = value, Model.System.Linux.PublicCertificatePath));
            __builder.SetUpdatesAttributeName("value");
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.AddMarkupContent(147, "\n");

            // MacOS public certificate path
            __builder.OpenElement(148, "div");
            __builder.AddAttribute(149, "id", "system-macos-public-cert-path");
            __builder.AddAttribute(150, "class", "w-50 mr-auto");
            __builder.AddAttribute(151, "title", L["Defines the path at which the system service will generate its public HTTPS certificate for MacOS systems so that proper trust can be established with user service instances."].Value);
            __builder.OpenElement(152, "label");
            __builder.AddContent(153, L["MacOS Public Cert Path"].Value);
            __builder.CloseElement();
            __builder.AddMarkupContent(154, "\n");
            __builder.OpenElement(155, "input");
            __builder.AddAttribute(156, "class", "form-control");
            __builder.AddAttribute(157, "type", "text");
            // Same direct binding for the MacOS path, with no validation or error display.
            __builder.AddAttribute(158, "value", BindConverter.FormatValue(Model.System.MacOS.PublicCertificatePath));
            __builder.AddAttribute(159, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => Model.System.MacOS.PublicCertificatePath = value, Model.System.MacOS.PublicCertificatePath));
            __builder.SetUpdatesAttributeName("value");
            __builder.CloseElement();
            __builder.CloseElement();

            // Closes the outer column opened at the start of the method.
            __builder.CloseElement();
        }

        /// <summary>
        /// Contains the current configuration model.
        /// </summary>
        [Parameter]
        public ConfigModel Model { get; set; }

        /// <inheritdoc />
        protected override void OnParametersSet()
        {
            base.OnParametersSet();

            // This runs each time the parent supplies parameters, not just once. A null Model is
            // replaced with a new ConfigModel so the lines below and the render code have an
            // instance to read.
            Model ??= new ConfigModel();
            {
                // Each run resets the text fields from the model, which drops any unparsed text
                // still shown. The quoted fallbacks apply only when the expression on their left
                // yields null.
                _inputModel.LprSendTimeout = Model.System.LPRServer.TcpSendTimeout.ToString() ?? "00:05:00";
                _inputModel.LprReceiveTimeout = Model.System.LPRServer.TcpReceiveTimeout.ToString() ?? "00:05:00";
                // Here System and UpdateInterval are read with null-conditional access, so a null
                // at either step gives the six-hour text.
                _inputModel.UpdateInterval = Model.System?.UpdateInterval?.ToString() ?? "06:00:00";
            }
        }
        /// <summary>
        /// LimitedIntegerInput calls this with an accepted port. It stores the port, clears the
        /// error so the alert goes away, and asks for a re-render.
        /// </summary>
        private void ApiPortChanged(int port)
        {
            Model.System.Port = port;
            _inputModel.ApiPortError = null;
            StateHasChanged();
        }

        /// <summary>
        /// Stores the child's message; a non-empty value makes the alert render under the API port
        /// field.
        /// </summary>
        private void ApiPortErrorChanged(string error)
        {
            _inputModel.ApiPortError = error;
            StateHasChanged();
        }

        /// <summary>
        /// Same steps as ApiPortChanged, writing Model.System.IppPort.
        /// </summary>
        private void IppPortChanged(int port)
        {
            Model.System.IppPort = port;
            _inputModel.IppPortError = null;
            StateHasChanged();
        }

        /// <summary>
        /// Same steps as ApiPortErrorChanged for the IPP port alert.
        /// </summary>
        private void IppPortErrorChanged(string error)
        {
            _inputModel.IppPortError = error;
            StateHasChanged();
        }

        /// <summary>
        /// Same steps as ApiPortChanged, writing Model.System.LprPort.
        /// </summary>
        private void LprPortChanged(int port)
        {
            Model.System.LprPort = port;
            _inputModel.LprPortError = null;
            StateHasChanged();
        }

        /// <summary>
        /// Same steps as ApiPortErrorChanged for the LPR port alert.
        /// </summary>
        private void LprPortErrorChanged(string error)
        {
            _inputModel.LprPortError = error;
            StateHasChanged();
        }
        /// <summary>
        /// State used only by the view: raw text and error messages kept apart from ConfigModel, so
        /// error text is never written into the configuration.
        /// </summary>
        private readonly InputModel _inputModel = new InputModel();

        /// <summary>
        /// Used by all three port inputs: 1024 through 65535 and editable. It is static, so every
        /// instance of this component passes the same object.
        /// </summary>
        private static readonly IntegerValueLimits PortLimits = new IntegerValueLimits() { IsEditable = true, MinValue = 1024, MaxValue = 65535 };

        /// <summary>
        /// The getter returns the text last typed or filled in by OnParametersSet. The setter sends
        /// every edit through LprSendTimeoutChanged, so each one is parsed.
        /// </summary>
        private string LprSendTimeoutProxy
        {
            get => _inputModel.LprSendTimeout;
            set => LprSendTimeoutChanged(value);
        }

        /// <summary>
        /// Same proxy shape, sending edits through LprReceiveTimeoutChanged.
        /// </summary>
        private string LprReceiveTimeoutProxy
        {
            get => _inputModel.LprReceiveTimeout;
            set => LprReceiveTimeoutChanged(value);
        }

        /// <summary>
        /// Same proxy shape, sending edits through UpdateIntervalChanged.
        /// </summary>
        private string UpdateIntervalProxy
        {
            get => _inputModel.UpdateInterval;
            set => UpdateIntervalChanged(value);
        }

        /// <summary>
        /// Stores the typed text first so it survives a failed parse. On success the model gets the
        /// new TimeSpan and the error is cleared; on failure the model keeps its old value and a
        /// localized message is set. The binder re-renders the component afterwards, which shows or
        /// hides the alert.
        /// </summary>
        private void LprSendTimeoutChanged(string value)
        {
            _inputModel.LprSendTimeout = value;

            // For example, '00:10:00' parses as ten minutes, a bare '5' parses as five days, and
            // 'abc' fails and takes the error branch.
            if (System.TimeSpan.TryParse(value, out var newValue))
            {
                Model.System.LPRServer.TcpSendTimeout = newValue;
                _inputModel.LprSendTimeoutError = null;
            }
            else _inputModel.LprSendTimeoutError = L["Please enter a valid timeout in 'hh:mm:ss' form."];
        }

        /// <summary>
        /// Same parse-or-error steps as LprSendTimeoutChanged, writing TcpReceiveTimeout and its
        /// own error field.
        /// </summary>
        private void LprReceiveTimeoutChanged(string value)
        {
            _inputModel.LprReceiveTimeout = value;

            if (System.TimeSpan.TryParse(value, out var newValue))
            {
                Model.System.LPRServer.TcpReceiveTimeout = newValue;
                _inputModel.LprReceiveTimeoutError = null;
            }
            else _inputModel.LprReceiveTimeoutError = L["Please enter a valid timeout in 'hh:mm:ss' form."];
        }

        /// <summary>
        /// Same parse-or-error steps, writing Model.System.UpdateInterval, with message wording
        /// that says interval instead of timeout.
        /// </summary>
        private void UpdateIntervalChanged(string value)
        {
            _inputModel.UpdateInterval = value;

            if (System.TimeSpan.TryParse(value, out var newValue))
            {
                Model.System.UpdateInterval = newValue;
                _inputModel.UpdateIntervalError = null;
            }
            else _inputModel.UpdateIntervalError = L["Please enter a valid time interval in 'hh:mm:ss' form."];
        }

        /// <summary>
        /// Holds the text shown in each time field and one error for each validated field; a null
        /// or empty error means no alert is shown.
        /// </summary>
        private class InputModel
        {
            public string ApiPortError { get; set; }
            public string IppPortError { get; set; }
            public string LprPortError { get; set; }
            public string LprSendTimeout { get; set; }
            public string LprSendTimeoutError { get; set; }
            public string LprReceiveTimeout { get; set; }
            public string LprReceiveTimeoutError { get; set; }
            public string UpdateInterval { get; set; }
            public string UpdateIntervalError { get; set; }
        }

        /// <summary>
        /// Localizer tied to ConfigLocalization. Indexing it returns a LocalizedString: its Value
        /// is what gets rendered, and it converts implicitly to string when assigned to the error
        /// fields.
        /// </summary>
        [Inject]
        private IStringLocalizer<ConfigLocalization> L { get; set; }
    }
}
