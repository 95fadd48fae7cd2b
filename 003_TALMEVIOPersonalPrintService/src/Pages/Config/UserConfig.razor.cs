/*
 * Renders the user-service part of the configuration editor: a single localized checkbox bound to
 * Model.User.EnableUserIPCOverTLS, with a title attribute that gives its hover description.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;

namespace TALMEVIO.PersonalPrint.Service.Pages.Config
{
    /// <summary>
    /// Writes the checkbox value straight into the ConfigModel passed in as Model, with no
    /// validation. Model must be non-null, because unlike SystemConfig this component never creates
    /// a default.
    /// </summary>
    public class UserConfig : ComponentBase
    {
        /// <inheritdoc />
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            __builder.OpenElement(0, "div");
            __builder.AddAttribute(1, "class", "flex-grow-1 flex-shrink-1 d-flex flex-column mt-3");

            __builder.OpenElement(2, "div");
            __builder.AddAttribute(3, "id", "user-ipc-over-tls");
            __builder.AddAttribute(4, "class", "d-flex flex-column");
            __builder.AddAttribute(5, "title", L["Enables User Service inter-process communication over TLS."].Value);

            __builder.OpenElement(6, "label");
            __builder.AddAttribute(7, "class", "selectable clickable px-2 py-1 my-0 mr-auto d-flex flex-row align-items-center");
            __builder.OpenElement(8, "input");
            __builder.AddAttribute(9, "type", "checkbox");
            // The bool is formatted for 'checked', the binder turns the change event back into a
            // bool and assigns it, and SetUpdatesAttributeName keeps the rendered 'checked' value
            // in step with the browser.
            __builder.AddAttribute(10, "checked", BindConverter.FormatValue(Model.User.EnableUserIPCOverTLS));
            __builder.AddAttribute(11, "onchange", EventCallback.Factory.CreateBinder(this, (bool value) => Model.User.EnableUserIPCOverTLS = value, Model.User.EnableUserIPCOverTLS));
            __builder.SetUpdatesAttributeName("checked");
            __builder.CloseElement();
            __builder.AddMarkupContent(12, "\n");
            __builder.OpenElement(13, "span");
            __builder.AddAttribute(14, "class", "ml-2");
            __builder.AddContent(15, L["Use TLS for User Service IPC"].Value);
            __builder.CloseElement();
            __builder.CloseElement();

            // Closes the titled wrapper, then the outer column.
            __builder.CloseElement();
            __builder.CloseElement();
        }
        /// <summary>
        /// Contains the current configuration model.
        /// </summary>
        [Parameter]
        public ConfigModel Model { get; set; }

        /// <summary>
        /// Same ConfigLocalization-keyed localizer type as SystemConfig, so both sections draw
        /// their text from one resource type.
        /// </summary>
        [Inject]
        private IStringLocalizer<ConfigLocalization> L { get; set; }
    }
}
