/*
 * A tabbed Blazor component that edits logging settings for three parts of the product: the system
 * service, the per-user service and the manager UI. Each tab hosts its own IndividualLogConfig,
 * bound to the matching Logging section of the shared ConfigModel. All three children stay
 * rendered at all times, and switching tabs only swaps CSS classes. Keeping them rendered keeps
 * each child's captured reference alive, so Apply can pass the call on to all three whichever tab
 * is showing.
 */
using TALMEVIO.PersonalPrint.Service.Logging;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;

namespace TALMEVIO.PersonalPrint.Service.Pages.Config
{
    public class LoggingConfig : ComponentBase
    {
        [Parameter]
        public ConfigModel Model { get; set; }
        /// <summary>
        /// Holds one of "System", "User" or "Manager"; the same literals select the tab and its
        /// content panel.
        /// </summary>
        private string CurrentSection { get; set; } = "System";

        [Inject]
        private IStringLocalizer<ConfigLocalization> L { get; set; }

        /// <summary>
        /// Marks only the nav link of the current section as active.
        /// </summary>
        private string GetNavClasses(string section) => CurrentSection == section ? "active" : string.Empty;

        /// <summary>
        /// Hidden panels get d-none rather than being left out of the render tree. Leaving them out
        /// would dispose those children and lose their references.
        /// </summary>
        private string GetContentClasses(string section) => CurrentSection == section ? "d-flex" : "d-none";

        private void ShowSystemService()
        {
            CurrentSection = "System";
        }

        private void ShowUserService()
        {
            CurrentSection = "User";
        }

        private void ShowManagerUI()
        {
            CurrentSection = "Manager";
        }

        /// <summary>
        /// References to the child components, set by the reference captures in BuildRenderTree.
        /// They stay null until the first render has run.
        /// </summary>
        private IndividualLogConfig _systemConfig;
        private IndividualLogConfig _userConfig;
        private IndividualLogConfig _managerConfig;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "ul");
            builder.AddAttribute(1, "class", "nav nav-pills nav-fill mt-2 border rounded surface-2");

            builder.OpenElement(2, "li");
            builder.AddAttribute(3, "class", "nav-item");
            builder.OpenElement(4, "a");
            builder.AddAttribute(5, "class", "nav-link " + GetNavClasses("System"));
            builder.AddAttribute(6, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ShowSystemService));
            builder.AddContent(7, L["System Service"].Value);
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(8, "li");
            builder.AddAttribute(9, "class", "nav-item");
            builder.OpenElement(10, "a");
            builder.AddAttribute(11, "class", "nav-link " + GetNavClasses("User"));
            builder.AddAttribute(12, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ShowUserService));
            builder.AddContent(13, L["User Service"].Value);
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(14, "li");
            builder.AddAttribute(15, "class", "nav-item");
            builder.OpenElement(16, "a");
            builder.AddAttribute(17, "class", "nav-link " + GetNavClasses("Manager"));
            builder.AddAttribute(18, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ShowManagerUI));
            builder.AddContent(19, L["Manager UI"].Value);
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();

            builder.OpenElement(20, "div");
            builder.AddAttribute(21, "class", "flex-grow-1 flex-shrink-1 flex-column px-2 " + GetContentClasses("System"));
            builder.OpenComponent<IndividualLogConfig>(22);
            builder.AddComponentParameter(23, "Config", Model.System.Logging);
            builder.AddComponentParameter(24, "Description", L["Configure logging for the system-level service that runs as a single instance per machine. This service receives print jobs from the OS and performs system-wide functions."].Value);
            builder.AddComponentReferenceCapture(25, value => _systemConfig = (IndividualLogConfig)value);
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(26, "div");
            builder.AddAttribute(27, "class", "flex-grow-1 flex-shrink-1 flex-column px-2 " + GetContentClasses("User"));
            builder.OpenComponent<IndividualLogConfig>(28);
            builder.AddComponentParameter(29, "Config", Model.User.Logging);
            builder.AddComponentParameter(30, "Description", L["Configure logging for the user-level service that runs in the background for each logged in user. This service processes individual user requests from the user interface."].Value);
            builder.AddComponentReferenceCapture(31, value => _userConfig = (IndividualLogConfig)value);
            builder.CloseComponent();
            builder.CloseElement();

            builder.OpenElement(32, "div");
            builder.AddAttribute(33, "class", "flex-grow-1 flex-shrink-1 flex-column px-2 " + GetContentClasses("Manager"));
            builder.OpenComponent<IndividualLogConfig>(34);
            builder.AddComponentParameter(35, "Config", Model.Manager.Logging);
            // The manager UI panel is the only one given IsOverridesAllowed false; the other two
            // panels don't set this parameter.
            builder.AddComponentParameter(36, "IsOverridesAllowed", false);
            builder.AddComponentParameter(37, "Description", L["Configure logging for the Personal Print Manager UI application. This application manages display of the user interfaces to a user."].Value);
            builder.AddComponentReferenceCapture(38, value => _managerConfig = (IndividualLogConfig)value);
            builder.CloseComponent();
            builder.CloseElement();
        }

        /// <summary>
        /// Calls Apply on each of the three children. The null checks skip any child not yet
        /// rendered, so calling this before the first render does nothing.
        /// </summary>
        public void Apply()
        {
            _systemConfig?.Apply();
            _userConfig?.Apply();
            _managerConfig?.Apply();
        }
    }
}
