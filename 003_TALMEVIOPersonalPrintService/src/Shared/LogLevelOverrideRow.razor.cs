/*
 * Renders one table row for a log level override: a text box for the context and a drop-down of
 * Serilog level names. Edits write straight into the Model, which is shared with the parent. When
 * a row still flagged as NewRow becomes valid, the flag is cleared and ValueEntered is raised, so
 * the parent is notified at most once for each time the flag is set.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Serilog.Events;
using TALMEVIO.PersonalPrint.Service.Pages.Config;

namespace TALMEVIO.PersonalPrint.Service.Shared
{
    public class LogLevelOverrideRow : ComponentBase
    {
        [Inject]
        private IStringLocalizer<ConfigLocalization> L { get; set; }

        [Inject]
        private IStringLocalizer<Localization> G { get; set; }

        [Parameter]
        public EventCallback ValueEntered { get; set; }
        
        /// <summary>
        /// The default instance lets the row render when the parent supplies no Model.
        /// </summary>
        [Parameter]
        public LogLevelOverride Model { get; set; } = new LogLevelOverride();

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "tr");
            builder.AddAttribute(1, "class", "log-override");

            builder.OpenElement(2, "td");
            builder.OpenElement(3, "input");
            builder.AddAttribute(4, "class", "form-control w-auto");
            builder.AddAttribute(5, "type", "text");
            builder.AddAttribute(6, "value", Model.Context);
            // The DOM change event fires when the text is committed, not on each keystroke.
            builder.AddAttribute(7, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, ContextChangedAsync));
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(8, "\n    ");

            builder.OpenElement(9, "td");
            builder.OpenElement(10, "select");
            builder.AddAttribute(11, "class", "form-control w-auto");
            builder.AddAttribute(12, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, LevelChangedAsync));

            // This empty option pairs with the empty Level that LevelChangedAsync falls back to
            // after a rejected value.
            builder.OpenComponent<SelectOption>(13);
            builder.AddComponentParameter(14, "Value", "");
            builder.AddComponentParameter(15, "Text", "");
            builder.AddComponentParameter(16, "SelectedValue", Model.Level);
            builder.CloseComponent();
            builder.AddMarkupContent(17, "\n            ");

            builder.OpenComponent<SelectOption>(18);
            // Option values are enum names, for example "Warning", so Model.Level stores the name
            // string while the shown text is localized separately.
            builder.AddComponentParameter(19, "Value", LogEventLevel.Fatal.ToString());
            builder.AddComponentParameter(20, "Text", L["Fatal"].Value);
            builder.AddComponentParameter(21, "SelectedValue", Model.Level);
            builder.CloseComponent();
            builder.AddMarkupContent(22, "\n            ");

            builder.OpenComponent<SelectOption>(23);
            builder.AddComponentParameter(24, "Value", LogEventLevel.Error.ToString());
            builder.AddComponentParameter(25, "Text", G["Error"].Value);
            builder.AddComponentParameter(26, "SelectedValue", Model.Level);
            builder.CloseComponent();
            builder.AddMarkupContent(27, "\n            ");

            builder.OpenComponent<SelectOption>(28);
            builder.AddComponentParameter(29, "Value", LogEventLevel.Warning.ToString());
            builder.AddComponentParameter(30, "Text", L["Warning"].Value);
            builder.AddComponentParameter(31, "SelectedValue", Model.Level);
            builder.CloseComponent();
            builder.AddMarkupContent(32, "\n            ");

            builder.OpenComponent<SelectOption>(33);
            builder.AddComponentParameter(34, "Value", LogEventLevel.Information.ToString());
            builder.AddComponentParameter(35, "Text", L["Information"].Value);
            builder.AddComponentParameter(36, "SelectedValue", Model.Level);
            builder.CloseComponent();
            builder.AddMarkupContent(37, "\n            ");

            builder.OpenComponent<SelectOption>(38);
            builder.AddComponentParameter(39, "Value", LogEventLevel.Debug.ToString());
            builder.AddComponentParameter(40, "Text", L["Debug"].Value);
            builder.AddComponentParameter(41, "SelectedValue", Model.Level);
            builder.CloseComponent();
            builder.AddMarkupContent(42, "\n            ");

            builder.OpenComponent<SelectOption>(43);
            builder.AddComponentParameter(44, "Value", LogEventLevel.Verbose.ToString());
            builder.AddComponentParameter(45, "Text", L["Verbose"].Value);
            builder.AddComponentParameter(46, "SelectedValue", Model.Level);
            builder.CloseComponent();

            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        private async Task ContextChangedAsync(ChangeEventArgs e)
        {
            // A missing value is treated as empty text.
            string context = e.Value?.ToString() ?? string.Empty;

            // The comparison is ordinal and case-sensitive. If the text is unchanged, the model is
            // left alone and no event is raised. A null Context never matches, so the first entry
            // is always stored.
            if (context.Equals(Model.Context))
            {
                return;
            }

            Model.Context = context;
            
            // The whole row is validated after the new context is stored. NewRow is cleared before
            // the callback so that a later edit cannot raise ValueEntered again.
            if (Model.IsValid && Model.NewRow)
            {
                Model.NewRow = false;
                await ValueEntered.InvokeAsync(this);
            }
        }

        private async Task LevelChangedAsync(ChangeEventArgs e)
        {
            // The value is stored first because IsLevelValid is read from the model. A rejected
            // value is reset to empty and raises no event.
            Model.Level = e.Value?.ToString() ?? string.Empty;

            if (!Model.IsLevelValid)
            {
                Model.Level = string.Empty;
                return;
            }

            // Only the context needs checking here, because the level has just passed validation.
            if (Model.IsContextValid && Model.NewRow)
            {
                Model.NewRow = false;
                await ValueEntered.InvokeAsync(this);
            }
        }
    }
}
