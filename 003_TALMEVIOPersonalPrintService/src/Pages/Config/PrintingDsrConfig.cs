/*
 * Renders the Direct Secure Release settings panel by building the render tree by hand, and writes
 * edits straight back into the shared ConfigModel passed in as a parameter. When the login method
 * is not Gateway, only a notice label is drawn. Checkboxes bind through AddCheckbox. The two
 * interval fields keep their raw text in component state, parse it as a TimeSpan on change and
 * only then update the model, so invalid text stays on screen beside an error alert.
 * OnParametersSet fills that text from the model or from the defaults before rendering.
 */
using System;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;

namespace TALMEVIO.PersonalPrint.Service.Pages.Config
{
    public class PrintingDsrConfig : ComponentBase
    {
        /// <summary>
        /// Shared configuration object whose Printing.DSR section the checkbox and interval
        /// handlers change directly, so the parent holding the same instance sees the edits.
        /// </summary>
        [Parameter]
        public ConfigModel Model { get; set; }

        [Inject]
        private IStringLocalizer<ConfigLocalization> L { get; set; }

        /// <summary>
        /// Raw text shown in the status interval box; it can differ from the model while the user's
        /// input does not parse.
        /// </summary>
        private string StatusInterval { get; set; }
        /// <summary>
        /// Message shown under the status interval box; null or empty hides the alert.
        /// </summary>
        private string? StatusIntervalError { get; set; }

        private string AdditionalTime { get; set; }
        private string? AdditionalTimeError { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Setups that do not use Gateway get only this notice, and the early return keeps
            // every settings control out of the tree.
            if(Model.Login.AuthenticationMethod != Configuration.AuthenticationMethod.Gateway)
            {
                builder.OpenElement(0, "label");
                builder.AddContent(1, L["These settings only apply when configured to use TALMEVIO/Gateway."].Value);
                builder.CloseElement();
                return;
            }

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "id", "printing-dsr-local-release");
            builder.AddAttribute(4, "class", "mt-3 mr-auto");
            builder.AddAttribute(5, "title", L["Should users be able to release jobs directly to a previously used printer when the TALMEVIO/Gateway is unavailable for performing the usual Direct Secure Release process?"].Value);
            // Sequence 6 becomes a region in AddCheckbox, so the helper's own numbering restarts
            // at 0 without colliding with this method's numbers.
            AddCheckbox(builder, 6,
                "selectable clickable px-2 py-1 my-0 mr-auto d-flex flex-row align-items-center",
                Model.Printing.DSR.EnableLocalRelease,
                value => { Model.Printing.DSR.EnableLocalRelease = value; },
                L["Allow Local Release when TALMEVIO/Gateway is unavailable"].Value);
            builder.CloseElement();

            builder.OpenElement(7, "div");
            builder.AddAttribute(8, "id", "printing-dsr-delete-if-local-only");
            builder.AddAttribute(9, "class", "mr-auto");
            builder.AddAttribute(10, "title", L["Determines whether TALMEVIO/Gateway Direct Secure Release jobs that have been spooled locally but are no longer found on the remote print server are deleted automatically when loading the job list in the UI."].Value);
            AddCheckbox(builder, 11,
                "selectable clickable px-2 py-1 mr-auto d-flex flex-row align-items-center",
                Model.Printing.DSR.DeleteIfLocalOnly,
                value => { Model.Printing.DSR.DeleteIfLocalOnly = value; },
                L["Delete jobs that no longer exist on print server"].Value);
            builder.CloseElement();

            // Each interval setting gets its own region sequence (12 and 13), so the two calls,
            // which emit identical inner sequence numbers, are still diffed as separate blocks.
            AddIntervalSetting(builder, 12,
                "printing-dsr-status-interval",
                L["The interval for periodically reporting status for long-running Direct Secure Release processes."].Value,
                L["Periodic Status Interval"].Value,
                StatusInterval,
                StatusIntervalChanged,
                StatusIntervalError);

            AddIntervalSetting(builder, 13,
                "printing-dsr-additional-time",
                L["Additional queue/retain time to allow before deleting the local copy of a TALMEVIO/Gateway Direct Secure Release job. Should be set to a value longer than the print server expire interval."].Value,
                L["Additional Queue/Retain Time"].Value,
                AdditionalTime,
                AdditionalTimeChanged,
                AdditionalTimeError);
        }

        private void AddCheckbox(RenderTreeBuilder builder, int sequence, string labelClass, bool isChecked, Action<bool> setChecked, string caption)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "label");
            builder.AddAttribute(1, "class", labelClass);
            builder.OpenElement(2, "input");
            builder.AddAttribute(3, "type", "checkbox");
            builder.AddAttribute(4, "checked", BindConverter.FormatValue(isChecked));
            builder.AddAttribute(5, "onchange", EventCallback.Factory.CreateBinder(this, setChecked, isChecked));
            builder.SetUpdatesAttributeName("checked");
            builder.CloseElement();
            builder.OpenElement(6, "span");
            builder.AddAttribute(7, "class", "ml-2");
            builder.AddContent(8, caption);
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseRegion();
        }

        /// <summary>
        /// Emits a caption, a text input and an optional error alert inside one div. The onchange
        /// handler receives the raw ChangeEventArgs, so the caller can validate before touching the
        /// model.
        /// </summary>
        private void AddIntervalSetting(RenderTreeBuilder builder, int sequence, string id, string title, string caption, string value, Action<ChangeEventArgs> changed, string? error)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "id", id);
            builder.AddAttribute(2, "class", "mr-auto");
            builder.AddAttribute(3, "title", title);
            builder.OpenElement(4, "label");
            builder.AddContent(5, caption);
            builder.CloseElement();
            builder.OpenElement(6, "input");
            builder.AddAttribute(7, "class", "form-control");
            builder.AddAttribute(8, "type", "text");
            builder.AddAttribute(9, "value", value);
            builder.AddAttribute(10, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, changed));
            builder.CloseElement();
            // The alert is emitted only while an error string is set, and a successful parse
            // clears it to null.
            if(!string.IsNullOrEmpty(error))
            {
                builder.OpenElement(11, "div");
                builder.AddAttribute(12, "class", "alert alert-danger my-3");
                builder.AddAttribute(13, "role", "alert");
                builder.AddContent(14, error);
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseRegion();
        }

        protected override void OnParametersSet()
        {
            base.OnParametersSet();

            if(Model == null)
            {
                Model = new ConfigModel();
            }

            // Text comes from the model when Printing, DSR and the value are all present,
            // otherwise from the defaults; for example, a null StatusInterval shows the default
            // TimeSpan's text.
            StatusInterval = Model.Printing?.DSR?.StatusInterval?.ToString() ?? TALMEVIO.PersonalPrint.Service.Configuration.Printing.DsrConfiguration.Defaults.StatusInterval.ToString();
            AdditionalTime = Model.Printing?.DSR?.AdditionalTime?.ToString() ?? TALMEVIO.PersonalPrint.Service.Configuration.Printing.DsrConfiguration.Defaults.AdditionalTime.ToString();
        }

        private void StatusIntervalChanged(ChangeEventArgs e)
        {
            // The raw text is kept even when it is invalid, so the box keeps showing what the user
            // typed on the next render.
            StatusInterval = e.Value?.ToString();

            // For example, "00:05:00" parses to five minutes and is stored, while "abc" fails,
            // leaves the model's previous value in place and sets the error.
            if(TimeSpan.TryParse(StatusInterval, out var interval))
            {
                Model.Printing.DSR.StatusInterval = interval;
                StatusIntervalError = null;
            }
            else
            {
                StatusIntervalError = L["Please enter a valid time interval in 'hh:mm:ss' form."];
            }
        }

        private void AdditionalTimeChanged(ChangeEventArgs e)
        {
            AdditionalTime = e.Value?.ToString();

            if(TimeSpan.TryParse(AdditionalTime, out var intervalTime))
            {
                Model.Printing.DSR.AdditionalTime = intervalTime;
                AdditionalTimeError = null;
            }
            else
            {
                AdditionalTimeError = L["Please enter a valid time interval in 'hh:mm:ss' form."];
            }
        }
    }
}
