/*
 * Backs a Blazor configuration page that splits advanced settings into sections and shows one at a
 * time. The Show methods set the current section, and GetNavClasses and GetContentClasses turn
 * that choice into CSS classes for each section. Back and Next hand control to the parent
 * component through its callbacks. Apply passes on to the logging settings when any are held.
 */
using System;
using System.Threading.Tasks;
using TALMEVIO.PersonalPrint.Service.Configuration;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;

namespace TALMEVIO.PersonalPrint.Service.Pages.Config
{
    public partial class AdvancedConfig : ComponentBase
    {
#pragma warning disable CS8618, CS9264 // Parameters are initialized by parent component

        [Parameter]
        public ConfigModel Model { get; set; }

        [Parameter]
        public EventCallback OnBack { get; set; }

        [Parameter]
        public EventCallback OnNext { get; set; }

        [Inject]
        private IStringLocalizer<ConfigLocalization> L { get; set; }

        [Inject]
        private IStringLocalizer<Localization> G { get; set; }

#pragma warning restore CS8618, CS9264

        public AdvancedConfig()
        {
            _logging = null;

            // Logging is the section shown when the page first renders.
            Section = AdvancedSection.Logging;
        }

        private enum AdvancedSection
        {
            Logging,
            User,
            System,
            Authentication,
            Vspa,
            Printing,
            Policy,
            Init,
            WindowsEvents,
            Customization
        }

        private AdvancedSection Section { get; set; }
        /// <summary>
        /// Apply only reaches this when it is set; while it is null, Apply does nothing.
        /// </summary>
        private LoggingConfig? _logging;

        private string GetNavClasses(AdvancedSection section)
        {
            // Only the selected section gets "active" and every other one gets an empty class
            // string, so one nav item at most is highlighted.
            if (Section != section)
            {
                return string.Empty;
            }

            return "active";
        }

        private string GetContentClasses(AdvancedSection section)
        {
            // Unselected sections get "d-none", which hides them, and the selected one gets
            // "d-flex"; with Section set to User, GetContentClasses(Printing) returns "d-none".
            if (Section != section)
            {
                return "d-none";
            }

            return "d-flex";
        }

        private async Task BackAsync()
        {
            // The component itself is passed as the callback argument.
            await OnBack.InvokeAsync(this);
        }

        private async Task NextAsync()
        {
            await OnNext.InvokeAsync(this);
        }

        public void Apply()
        {
            _logging?.Apply();
        }

        private void ShowSection(AdvancedSection section)
        {
            // Once an event handler changes Section, Blazor re-renders the component, and the
            // class helpers then pick up the new value.
            Section = section;
        }

        private void ShowLogging()
        {
            ShowSection(AdvancedSection.Logging);
        }

        private void ShowUser()
        {
            ShowSection(AdvancedSection.User);
        }

        private void ShowSystem()
        {
            ShowSection(AdvancedSection.System);
        }

        private void ShowAuthentication()
        {
            ShowSection(AdvancedSection.Authentication);
        }

        private void ShowVspa()
        {
            ShowSection(AdvancedSection.Vspa);
        }

        private void ShowPrinting()
        {
            ShowSection(AdvancedSection.Printing);
        }

        private void ShowPolicy()
        {
            ShowSection(AdvancedSection.Policy);
        }

        private void ShowInit()
        {
            ShowSection(AdvancedSection.Init);
        }

        private void ShowWindowsEvents()
        {
            ShowSection(AdvancedSection.WindowsEvents);
        }

        private void ShowCustomization()
        {
            ShowSection(AdvancedSection.Customization);
        }
    }
}
