using System;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;

namespace TALMEVIO.PersonalPrint.Service.Pages.Config
{
    /// <summary>
    /// The Windows Events tab: whether and when the system service starts the user service for a
    /// logon and for sessions that existed before it started. The delays are typed as text and
    /// parsed here, so invalid text stays visible beside its error while Model keeps its last valid
    /// value.
    /// </summary>
    public class WindowsEventsConfig : ComponentBase
    {
        [Parameter]
        public ConfigModel Model { get; set; }

        [Inject]
        private IStringLocalizer<ConfigLocalization> L { get; set; }

        private string LogonDelay { get; set; }
        private string? LogonDelayError { get; set; }

        private string ExistingSessionDelay { get; set; }
        private string? ExistingSessionDelayError { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            var events = Model.System.WindowsSessionEvents;

            builder.OpenElement(0, "label");
            builder.AddAttribute(1, "class", "mt-3");
            builder.AddContent(2, L["These settings only apply on Windows."].Value);
            builder.CloseElement();

            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "id", "windows-events-run-on-logon");
            builder.AddAttribute(5, "class", "mt-3 mr-auto");
            builder.AddAttribute(6, "title", L["Starts the user service when a user logs on."].Value);
            AddCheckbox(builder, 7, events.RunUserServiceOnLogon,
                value => { Model.System.WindowsSessionEvents.RunUserServiceOnLogon = value; },
                L["Run the user service on logon"].Value);
            builder.CloseElement();

            AddDelay(builder, 8, "windows-events-logon-delay",
                L["The time to wait after a logon before the user service is started."].Value,
                L["Logon delay"].Value, !events.RunUserServiceOnLogon,
                LogonDelay, value => LogonDelayChanged(value), LogonDelayError);

            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "id", "windows-events-run-for-existing");
            builder.AddAttribute(11, "class", "mt-3 mr-auto");
            builder.AddAttribute(12, "title", L["Starts the user service for sessions that already existed when the system service started."].Value);
            AddCheckbox(builder, 13, events.RunUserServiceForExistingSessions,
                value => { Model.System.WindowsSessionEvents.RunUserServiceForExistingSessions = value; },
                L["Run the user service for existing sessions"].Value);
            builder.CloseElement();

            AddDelay(builder, 14, "windows-events-existing-delay",
                L["The time to wait after the system service started before the user service is started for existing sessions."].Value,
                L["Existing session delay"].Value, !events.RunUserServiceForExistingSessions,
                ExistingSessionDelay, value => ExistingSessionDelayChanged(value), ExistingSessionDelayError);
        }

        /// <summary>
        /// An unset delay shows as empty text. Runs on every parameter set, so unparsed text is
        /// replaced by the model's value.
        /// </summary>
        protected override void OnParametersSet()
        {
            base.OnParametersSet();

            Model ??= new ConfigModel();
            LogonDelay = Model.System.WindowsSessionEvents.UserServiceLogonDelay?.ToString() ?? string.Empty;
            ExistingSessionDelay = Model.System.WindowsSessionEvents.ExistingSessionDelay?.ToString() ?? string.Empty;
        }

        /// <summary>
        /// Empty text unsets the delay; other text must parse as a TimeSpan, e.g. "00:00:30".
        /// </summary>
        private void LogonDelayChanged(string value)
        {
            LogonDelay = value;

            if (TryParseDelay(value, out var delay))
            {
                Model.System.WindowsSessionEvents.UserServiceLogonDelay = delay;
                LogonDelayError = null;
            }
            else LogonDelayError = L["Please enter a valid time interval in 'hh:mm:ss' form."];
        }

        /// <summary>
        /// Same pattern as LogonDelayChanged, for the existing session delay.
        /// </summary>
        private void ExistingSessionDelayChanged(string value)
        {
            ExistingSessionDelay = value;

            if (TryParseDelay(value, out var delay))
            {
                Model.System.WindowsSessionEvents.ExistingSessionDelay = delay;
                ExistingSessionDelayError = null;
            }
            else ExistingSessionDelayError = L["Please enter a valid time interval in 'hh:mm:ss' form."];
        }

        private static bool TryParseDelay(string value, out TimeSpan? delay)
        {
            delay = null;
            if (string.IsNullOrWhiteSpace(value))
            {
                return true;
            }

            if (TimeSpan.TryParse(value, out var parsed) && parsed >= TimeSpan.Zero)
            {
                delay = parsed;
                return true;
            }

            return false;
        }

        /// <summary>
        /// The contents of the region are numbered from 0 again. OpenRegion keeps them apart from
        /// the sibling fields.
        /// </summary>
        private void AddCheckbox(RenderTreeBuilder builder, int sequence, bool isChecked, Action<bool> setChecked, string caption)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "label");
            builder.AddAttribute(1, "class", "selectable clickable px-2 py-1 my-0 mr-auto d-flex flex-row align-items-center");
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

        private void AddDelay(RenderTreeBuilder builder, int sequence, string id, string title, string caption, bool disabled,
            string text, Action<string> setText, string? error)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "id", id);
            builder.AddAttribute(2, "class", "mr-auto");
            builder.AddAttribute(3, "title", title);
            builder.OpenElement(4, "label");
            builder.AddAttribute(5, "class", disabled ? "disabled" : "");
            builder.AddContent(6, caption);
            builder.CloseElement();
            builder.OpenElement(7, "input");
            builder.AddAttribute(8, "class", "form-control");
            builder.AddAttribute(9, "type", "text");
            builder.AddAttribute(10, "disabled", disabled);
            builder.AddAttribute(11, "value", BindConverter.FormatValue(text));
            builder.AddAttribute(12, "onchange", EventCallback.Factory.CreateBinder(this, setText, text));
            builder.SetUpdatesAttributeName("value");
            builder.CloseElement();
            if (!string.IsNullOrEmpty(error))
            {
                builder.OpenElement(13, "div");
                builder.AddAttribute(14, "class", "alert alert-danger my-3");
                builder.AddAttribute(15, "role", "alert");
                builder.AddContent(16, error);
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseRegion();
        }
    }
}
