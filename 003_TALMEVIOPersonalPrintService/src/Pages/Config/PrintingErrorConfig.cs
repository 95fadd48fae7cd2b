/*
 * Renders the printing error popup settings and writes changes straight into the shared
 * ConfigModel's Printing.Error.PrintingErrorPopup section. The popup prompt checkbox gates the
 * other controls: turning it off disables the extended-message checkbox, the custom message box
 * and the maximum count field on the next render. The count field keeps raw text in component
 * state and stores it in the model only after it parses as an integer from 1 to 99; otherwise it
 * shows an alert. OnParametersSet fills that text before rendering.
 */
using System;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;

namespace TALMEVIO.PersonalPrint.Service.Pages.Config
{
    public class PrintingErrorConfig : ComponentBase
    {
        [Parameter]
        public ConfigModel Model { get; set; }

        [Inject]
        private IStringLocalizer<ConfigLocalization> L { get; set; }

        /// <summary>
        /// Raw text in the maximum count box; it may hold invalid input that has not reached the
        /// model.
        /// </summary>
        private string MaxPopupCount { get; set; }
        private string? MaxPopupCountError { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            var popup = Model.Printing.Error.PrintingErrorPopup;
            // The custom message is editable only with the prompt on and extended messages off.
            // For example, prompt on with extended off gives false, while prompt off gives true
            // whatever the extended setting is.
            var customMessageDisabled = popup.DisplayExtendedErrorMsgs || !popup.DisplayPopupPrompt;

            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "d-flex flex-row");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "d-flex flex-column flex-grow-1 flex-shrink-1");
            builder.OpenElement(4, "div");
            builder.AddAttribute(5, "class", "d-flex flex-column");
            builder.AddAttribute(6, "title", L["Options specific to the printing error popup interface."].Value);

            builder.OpenElement(7, "label");
            builder.AddContent(8, L["Printing Error Popup Options"].Value);
            builder.CloseElement();

            AddCheckbox(builder, 9,
                "If enabled, the user will be prompted with a popup window asking how a printing error should be handled.",
                false,
                popup.DisplayPopupPrompt,
                value => { Model.Printing.Error.PrintingErrorPopup.DisplayPopupPrompt = value; },
                L["Display Error Popup Prompt"].Value);

            // Disabled while the popup prompt is off; its checked state is still rendered from the
            // model.
            AddCheckbox(builder, 10,
                "If enabled, the popup error window will include an application generated extended error message which may help to determine what caused the printing error.",
                !popup.DisplayPopupPrompt,
                popup.DisplayExtendedErrorMsgs,
                value => { Model.Printing.Error.PrintingErrorPopup.DisplayExtendedErrorMsgs = value; },
                L["Display Extended Error Messages"].Value);

            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "id", "custom-extended-error-message");
            builder.AddAttribute(13, "class", "w-100 mr-auto");
            builder.AddAttribute(14, "title", L["Defines a static custom extended error message to be displayed to the user whenever a printing error occurs.  This message will be displayed in place of any application generated extended error message"].Value);
            builder.OpenElement(15, "label");
            builder.AddContent(16, L["Custom Extended Error Message"].Value);
            builder.CloseElement();
            builder.OpenElement(17, "textarea");
            builder.AddAttribute(18, "class", "form-control");
            builder.AddAttribute(19, "type", "text");
            builder.AddAttribute(20, "rows", "8");
            builder.AddAttribute(21, "disabled", customMessageDisabled);
            builder.AddAttribute(22, "value", BindConverter.FormatValue(popup.CustomExtendedErrorMsg));
            // The binder writes the text, or null, back to the model on change.
            // SetUpdatesAttributeName below marks "value" as updated by that event, so the
            // renderer keeps the textarea in step.
            builder.AddAttribute(23, "onchange", EventCallback.Factory.CreateBinder(this, (string? value) => { Model.Printing.Error.PrintingErrorPopup.CustomExtendedErrorMsg = value; }, popup.CustomExtendedErrorMsg));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            builder.OpenElement(24, "span");
            builder.AddAttribute(25, "class", "ml-2 " + (customMessageDisabled ? "disabled" : ""));
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(26, "div");
            builder.AddAttribute(27, "id", "printing-error-max-popup-count");
            builder.AddAttribute(28, "class", "mr-auto");
            builder.AddAttribute(29, "title", L["Specifies how many times the user should be prompted with the printing error popup for a particular job."].Value);
            builder.OpenElement(30, "label");
            builder.AddContent(31, L["Maximum Error Popup Count"].Value);
            builder.CloseElement();
            builder.OpenElement(32, "input");
            builder.AddAttribute(33, "class", "form-control");
            builder.AddAttribute(34, "type", "text");
            builder.AddAttribute(35, "value", MaxPopupCount);
            builder.AddAttribute(36, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, MaxPopupCountChanged));
            // Disabled while the prompt is off, so the count cannot be edited then, but its stored
            // value is kept.
            builder.AddAttribute(37, "disabled", !popup.DisplayPopupPrompt);
            builder.CloseElement();
            if(!string.IsNullOrEmpty(MaxPopupCountError))
            {
                builder.OpenElement(38, "div");
                builder.AddAttribute(39, "class", "alert alert-danger my-3");
                builder.AddAttribute(40, "role", "alert");
                builder.AddContent(41, MaxPopupCountError);
                builder.CloseElement();
            }
            builder.CloseElement();

            // These three closes end the group div, the flex column and the outer flex row opened
            // at the start of the method.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        private void AddCheckbox(RenderTreeBuilder builder, int sequence, string title, bool disabled, bool isChecked, Action<bool> setChecked, string caption)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "label");
            builder.AddAttribute(1, "class", "selectable clickable px-2 py-1 my-0 mr-auto d-flex flex-row align-items-center");
            builder.AddAttribute(2, "title", title);
            builder.OpenElement(3, "input");
            builder.AddAttribute(4, "type", "checkbox");
            builder.AddAttribute(5, "disabled", disabled);
            builder.AddAttribute(6, "checked", BindConverter.FormatValue(isChecked));
            builder.AddAttribute(7, "onchange", EventCallback.Factory.CreateBinder(this, setChecked, isChecked));
            builder.SetUpdatesAttributeName("checked");
            builder.CloseElement();
            builder.OpenElement(8, "span");
            builder.AddAttribute(9, "class", "ml-2");
            builder.AddContent(10, caption);
            builder.CloseElement();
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

            // Falls back to "1" when Printing, Error or PrintingErrorPopup is null, and otherwise
            // shows the stored count. This runs on every parameter set, so the text is refreshed
            // from the model each time the parent passes parameters.
            MaxPopupCount = Model.Printing?.Error?.PrintingErrorPopup?.MaxErrorPopupCount.ToString() ?? 1.ToString();
        }

        private void MaxPopupCountChanged(ChangeEventArgs e)
        {
            // Kept even when invalid, so the box keeps showing the user's text.
            MaxPopupCount = e.Value?.ToString();

            // Accepts only whole numbers from 1 to 99: "5" is stored, while "0", "100" or "five"
            // leave the model unchanged and set the error.
            if(int.TryParse(MaxPopupCount, out var value) && value > 0 && value < 100)
            {
                Model.Printing.Error.PrintingErrorPopup.MaxErrorPopupCount = value;
                MaxPopupCountError = null;
            }
            else
            {
                MaxPopupCountError = L["Please enter a valid Maximum Error Popup Count value between 1 and 99."];
            }
        }
    }
}
