/*
 * Renders the audit-reporting step of a configuration wizard as a Blazor component and edits the
 * audit settings in `Model.System.Audit`. `OnParametersSet` fills in any missing parts of the
 * model before rendering, which matters because `BuildRenderTree` dereferences that path without
 * null checks. The interval and end-date boxes bind to raw text in a private input model; setters
 * parse it and write valid values through to the audit model. Expire and purge go through
 * `LimitedIntegerInput` children, whose editability follows the enable checkbox. The Back and Next
 * buttons raise the parent's callbacks.
 */
using TALMEVIO.Gateway.API.Models.Limits;
using TALMEVIO.PersonalPrint.Service.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using System;
using System.Globalization;
using System.Threading.Tasks;

namespace TALMEVIO.PersonalPrint.Service.Pages.Config;
public class AuditConfig : ComponentBase
{
    /// <summary>
    /// Keeps the text the user typed and the per-field error messages across renders. Its `Model`
    /// is pointed at the live audit config on every `OnParametersSet`.
    /// </summary>
    private AuditInputModel _auditInputModel = new AuditInputModel();
    /// <summary>
    /// This one instance is passed to the expire input and mutated in place: `IsEditable` is
    /// flipped by the enable checkbox and by `OnParametersSet`. Values are hours, so the default of
    /// 168 is seven days.
    /// </summary>
    private IntegerValueLimits _expireLimits = new IntegerValueLimits { IsEditable = false, MinValue = 0, MaxValue = 9999, DefaultValue = 168 };
    /// <summary>
    /// Same pattern as the expire limits; the default of 720 hours is thirty days.
    /// </summary>
    private IntegerValueLimits _purgeLimits = new IntegerValueLimits { IsEditable = false, MinValue = 0, MaxValue = 9999, DefaultValue = 720 };

    [Inject]
    private IStringLocalizer<ConfigLocalization> L { get; set; }

    [Inject]
    private IStringLocalizer<Localization> G { get; set; }

    [Parameter]
    public ConfigModel Model { get; set; }

    /// <summary>
    /// Raised by the Next button; Back works the same way through `OnBack`.
    /// </summary>
    [Parameter]
    public EventCallback OnNext { get; set; }

    [Parameter]
    public EventCallback OnBack { get; set; }

    /// <summary>
    /// Builds the markup by hand. Each sequence number is a fixed constant per call site, which
    /// Blazor's diffing uses to match frames between renders. A new element must get its own unique
    /// constant rather than renumbering the existing ones.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Only the labels get this CSS class; the text inputs are disabled separately through
        // their `disabled` attribute.
        var disabledClass = !Model.System.Audit.IsEnabled ? "disabled" : "";

        // Header
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "d-flex flex-row feature-header");
        builder.OpenElement(2, "h1");
        builder.AddContent(3, L["Configure Audit Reporting"].Value);
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(4, "\n\n");

        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "flex-grow-1 flex-shrink-1 d-flex flex-column feature-section overflow-auto");

        // Enable checkbox
        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "id", "is-audit-enabled");
        builder.AddAttribute(9, "class", "d-flex flex-column mr-auto");
        builder.AddAttribute(10, "title", L["Enables reporting of audit data to the TALMEVIO/Gateway"].Value);
        builder.OpenElement(11, "label");
        builder.AddAttribute(12, "class", "selectable clickable px-2 py-1 mt-0 d-flex flex-row align-items-center");
        builder.OpenElement(13, "input");
        builder.AddAttribute(14, "type", "checkbox");
        // Two-way binding: the current state is formatted from `IsEnabledProxy`, and the
        // `onchange` binder writes back through its setter. That setter also toggles the limits
        // objects.
        builder.AddAttribute(15, "checked", BindConverter.FormatValue(IsEnabledProxy, (CultureInfo)null));
        builder.AddAttribute(16, "onchange", EventCallback.Factory.CreateBinder(this, (bool value) => { IsEnabledProxy = value; }, IsEnabledProxy, (CultureInfo)null));
        // Tells the renderer that the browser itself changes `checked`, so the next diff compares
        // against the real element state.
        builder.SetUpdatesAttributeName("checked");
        builder.CloseElement();
        builder.AddMarkupContent(17, "\n            ");
        builder.OpenElement(18, "span");
        builder.AddAttribute(19, "class", "font-weight-bold ml-2");
        builder.AddContent(20, L["Enable"].Value);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(21, "\n\n    ");

        // Interval
        builder.OpenElement(22, "div");
        builder.AddAttribute(23, "id", "audit-interval");
        builder.AddAttribute(24, "class", "d-flex flex-column mr-auto");
        builder.AddAttribute(25, "title", L["The interval at which any existing audit records will be reported to the TALMEVIO/Gateway."].Value);
        builder.OpenElement(26, "label");
        builder.AddAttribute(27, "class", disabledClass);
        builder.AddContent(28, L["Interval"].Value);
        builder.CloseElement();
        builder.AddMarkupContent(29, "\n        ");
        builder.OpenElement(30, "input");
        builder.AddAttribute(31, "class", "form-control");
        builder.AddAttribute(32, "type", "text");
        // A false bool makes Blazor leave the attribute out, so the box is only disabled while
        // audit reporting is off.
        builder.AddAttribute(33, "disabled", !Model.System.Audit.IsEnabled);
        builder.AddAttribute(34, "value", BindConverter.FormatValue(IntervalProxy, (CultureInfo)null));
        // Writing through `IntervalProxy` runs `IntervalChanged`. The typed text is kept even when
        // it fails to parse, so the user still sees their input next to the error.
        builder.AddAttribute(35, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => { IntervalProxy = value; }, IntervalProxy, (CultureInfo)null));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        // The error is set by a failed parse and cleared by the next successful one.
        if (!string.IsNullOrEmpty(_auditInputModel.IntervalError))
        {
            builder.OpenElement(36, "div");
            builder.AddAttribute(37, "class", "alert alert-danger my-3");
            builder.AddAttribute(38, "role", "alert");
            builder.AddContent(39, _auditInputModel.IntervalError);
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.AddMarkupContent(40, "\n    ");

        // End on
        builder.OpenElement(41, "div");
        builder.AddAttribute(42, "id", "audit-end-on");
        builder.AddAttribute(43, "class", "d-flex flex-column mr-auto");
        builder.AddAttribute(44, "title", L["Specifies an optional date in yyyy-MM-dd format, after which audit records will no longer be reported to the TALMEVIO/Gateway."].Value);
        builder.OpenElement(45, "label");
        builder.AddAttribute(46, "class", disabledClass);
        builder.AddContent(47, L["End On"].Value);
        builder.CloseElement();
        builder.AddMarkupContent(48, "\n        ");
        builder.OpenElement(49, "input");
        builder.AddAttribute(50, "class", "form-control");
        builder.AddAttribute(51, "type", "text");
        builder.AddAttribute(52, "disabled", !Model.System.Audit.IsEnabled);
        builder.AddAttribute(53, "value", BindConverter.FormatValue(EndOnProxy, (CultureInfo)null));
        // Routed through `EndOnChanged`, which may rewrite the text into `yyyy-MM-dd` after a
        // successful parse.
        builder.AddAttribute(54, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => { EndOnProxy = value; }, EndOnProxy, (CultureInfo)null));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();
        if (!string.IsNullOrEmpty(_auditInputModel.EndOnError))
        {
            builder.OpenElement(55, "div");
            builder.AddAttribute(56, "class", "alert alert-danger my-3");
            builder.AddAttribute(57, "role", "alert");
            builder.AddContent(58, _auditInputModel.EndOnError);
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.AddMarkupContent(59, "\n    ");

        // Expire
        builder.OpenElement(60, "div");
        builder.AddAttribute(61, "id", "audit-expire");
        builder.AddAttribute(62, "class", "d-flex flex-column mr-auto");
        builder.AddAttribute(63, "title", L["Specifies the number of hours that audit record files will be retained after they have been reported to the TALMEVIO/Gateway. If 0, never expire."].Value);
        builder.OpenElement(64, "label");
        builder.AddAttribute(65, "class", disabledClass);
        builder.AddContent(66, L["Expire after"].Value);
        builder.CloseElement();
        builder.AddMarkupContent(67, "\n        ");
        builder.OpenElement(68, "div");
        builder.AddAttribute(69, "class", "d-flex flex-row align-items-end");
        // The child gets the current value and the shared limits object. It writes accepted values
        // straight into the audit model and reports its error text back here for display below.
        builder.OpenComponent<LimitedIntegerInput>(70);
        builder.AddComponentParameter(71, "Value", Model.System.Audit.Expire);
        builder.AddComponentParameter(72, "Limits", _expireLimits);
        builder.AddComponentParameter(73, "ValueChanged", EventCallback.Factory.Create<int>(this, (int value) => { Model.System.Audit.Expire = value; }));
        builder.AddComponentParameter(74, "ErrorChanged", EventCallback.Factory.Create<string>(this, (string error) => { _auditInputModel.ExpireError = error; }));
        builder.CloseComponent();
        builder.AddMarkupContent(75, "\n            ");
        builder.OpenElement(76, "label");
        builder.AddAttribute(77, "class", "mt-0 ml-2 " + disabledClass);
        builder.AddContent(78, L["hours"].Value);
        builder.CloseElement();
        builder.CloseElement();
        // `ExpireError` is set only by the child's `ErrorChanged` callback.
        if (!string.IsNullOrEmpty(_auditInputModel.ExpireError))
        {
            builder.OpenElement(79, "div");
            builder.AddAttribute(80, "class", "alert alert-danger my-3");
            builder.AddAttribute(81, "role", "alert");
            builder.AddContent(82, _auditInputModel.ExpireError);
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.AddMarkupContent(83, "\n    ");

        // Purge
        builder.OpenElement(84, "div");
        builder.AddAttribute(85, "id", "audit-purge");
        builder.AddAttribute(86, "class", "d-flex flex-column mr-auto");
        builder.AddAttribute(87, "title", L["Specifies the number of hours before audit files are permanently removed, even if they have not been reported to the TALMEVIO/Gateway. If 0, never purge."].Value);
        builder.OpenElement(88, "label");
        builder.AddAttribute(89, "class", disabledClass);
        builder.AddContent(90, L["Purge after"].Value);
        builder.CloseElement();
        builder.AddMarkupContent(91, "\n        ");
        builder.OpenElement(92, "div");
        builder.AddAttribute(93, "class", "d-flex flex-row align-items-end");
        builder.OpenComponent<LimitedIntegerInput>(94);
        builder.AddComponentParameter(95, "Value", Model.System.Audit.Purge);
        builder.AddComponentParameter(96, "Limits", _purgeLimits);
        builder.AddComponentParameter(97, "ValueChanged", EventCallback.Factory.Create<int>(this, (int value) => { Model.System.Audit.Purge = value; }));
        builder.AddComponentParameter(98, "ErrorChanged", EventCallback.Factory.Create<string>(this, (string error) => { _auditInputModel.PurgeError = error; }));
        builder.CloseComponent();
        builder.AddMarkupContent(99, "\n            ");
        builder.OpenElement(100, "label");
        builder.AddAttribute(101, "class", "mt-0 ml-2 " + disabledClass);
        builder.AddContent(102, L["hours"].Value);
        builder.CloseElement();
        builder.CloseElement();
        if (!string.IsNullOrEmpty(_auditInputModel.PurgeError))
        {
            builder.OpenElement(103, "div");
            builder.AddAttribute(104, "class", "alert alert-danger my-3");
            builder.AddAttribute(105, "role", "alert");
            builder.AddContent(106, _auditInputModel.PurgeError);
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(107, "\n\n");

        // Navigation buttons
        builder.OpenElement(108, "div");
        builder.AddAttribute(109, "class", "d-flex flex-row feature-section");
        builder.OpenElement(110, "button");
        builder.AddAttribute(111, "class", "btn btn-primary btn-wide mr-auto");
        // Both buttons are always enabled; pending field errors do not stop navigation here.
        builder.AddAttribute(112, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, BackAsync));
        builder.AddContent(113, G["Back"].Value);
        builder.CloseElement();
        builder.AddMarkupContent(114, "\n    ");
        builder.OpenElement(115, "button");
        builder.AddAttribute(116, "class", "btn btn-primary btn-wide");
        builder.AddAttribute(117, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, NextAsync));
        builder.AddContent(118, G["Next"].Value);
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Runs before each render that follows a parameter update. It creates any null `Model`,
    /// `System` or `Audit` object so rendering never dereferences null.
    /// </summary>
    protected override void OnParametersSet()
    {
        base.OnParametersSet();

        if (Model == null)
            Model = new ConfigModel();

        if (Model.System == null)
            Model.System = new SystemConfigModel();

        if (Model.System.Audit == null)
            Model.System.Audit = new AuditConfigModel();

        // A missing interval defaults to two hours, which shows in the text box as `"02:00:00"`.
        if (Model.System.Audit.Interval == null)
        {
            var interval = TimeSpan.FromHours(2);
            Model.System.Audit.Interval = interval;
        }

        // Re-copies the text from the model on every parameter update. Invalid text that never
        // reached the model is replaced by the last valid value, while the stored error messages
        // stay as they were.
        _auditInputModel.Interval = Model.System.Audit.Interval?.ToString();
        _auditInputModel.EndOn = Model.System.Audit.EndOn;
        // Brings editability in line with the model's current enabled flag, since the limits
        // objects outlive parameter changes.
        _expireLimits.IsEditable = Model.System.Audit.IsEnabled;
        _purgeLimits.IsEditable = Model.System.Audit.IsEnabled;
        // `IntervalChanged` and `EndOnChanged` write through this reference, so it must point at
        // the current audit object before any input event.
        _auditInputModel.Model = Model.System.Audit;
    }

    /// <summary>
    /// Changing the checkbox updates the model and both shared limits objects. The integer inputs
    /// pick up the new editability on the next render.
    /// </summary>
    private bool IsEnabledProxy
    {
        get => Model.System.Audit.IsEnabled;
        set
        {
            Model.System.Audit.IsEnabled = value;
            _expireLimits.IsEditable = value;
            _purgeLimits.IsEditable = value;
        }
    }

    private string IntervalProxy
    {
        get => _auditInputModel.Interval;
        set => IntervalChanged(value, _auditInputModel);
    }

    private string EndOnProxy
    {
        get => _auditInputModel.EndOn;
        set => EndOnChanged(value, _auditInputModel);
    }

    /// <summary>
    /// `TimeSpan.TryParse` uses the current culture. For example, `"1:30:00"` gives 90 minutes, and
    /// a bare `"3"` is read as three days. On failure the model keeps its previous interval and
    /// only the error text changes.
    /// </summary>
    private void IntervalChanged(string value, AuditInputModel model)
    {
        model.Interval = value;

        if (TimeSpan.TryParse(value, out var interval))
        {
            model.Model.Interval = interval;
            model.IntervalError = null;
        }
        else
        {
            model.IntervalError = L["Please enter a valid time interval in 'hh:mm:ss' form."];
        }
    }

    /// <summary>
    /// An empty entry clears the optional end date. Otherwise the text is parsed with the invariant
    /// culture and normalized to `yyyy-MM-dd`, and only then stored.
    /// </summary>
    private void EndOnChanged(string value, AuditInputModel model)
    {
        model.EndOn = value;

        if (string.IsNullOrEmpty(value))
        {
            // The chained assignment clears both the shown text and the stored value, so an empty
            // box displays as empty.
            model.EndOn = model.Model.EndOn = null;
            model.EndOnError = null;
            return;
        }

        // Leading, trailing and inner whitespace are accepted. Because of `NoCurrentDateDefault`,
        // a time-only entry gets the minimum date instead of today's date.
        if (DateTime.TryParse(model.EndOn, CultureInfo.InvariantCulture, DateTimeStyles.AllowLeadingWhite | DateTimeStyles.AllowTrailingWhite | DateTimeStyles.AllowInnerWhite | DateTimeStyles.NoCurrentDateDefault, out var endOn))
        {
            // Any time-of-day part is dropped, and the box is rewritten to show the normalized
            // form.
            model.EndOn = endOn.ToString("yyyy-MM-dd");
            model.Model.EndOn = model.EndOn;
            model.EndOnError = null;
        }
        else
        {
            // On failure the raw text stays visible and the model keeps its previous end date.
            model.EndOnError = L["Please enter a valid date in 'yyyy-mm-dd' form."];
        }
    }

    /// <summary>
    /// Passes this component instance as the callback argument.
    /// </summary>
    private async Task NextAsync()
    {
        await OnNext.InvokeAsync(this);
    }

    private async Task BackAsync()
    {
        await OnBack.InvokeAsync(this);
    }

    /// <summary>
    /// Holds only view-side strings. `Interval` and `EndOn` can hold unparsed text, while `Model`
    /// holds the last accepted values.
    /// </summary>
    private class AuditInputModel
    {
        public AuditConfigModel Model { get; set; }
        public string Interval { get; set; }
        public string IntervalError { get; set; }
        public string EndOn { get; set; }
        public string EndOnError { get; set; }
        /// <summary>
        /// These two errors come only from the `LimitedIntegerInput` callbacks, not from parsing in
        /// this class.
        /// </summary>
        public string ExpireError { get; set; }
        public string PurgeError { get; set; }
    }
}
