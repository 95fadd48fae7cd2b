using System;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;

namespace TALMEVIO.PersonalPrint.Service.Pages.Config
{
    /// <summary>
    /// The Printing tab of the advanced configuration: the general, error popup and Direct Secure
    /// Release settings, one section below the other. Each section edits Model itself.
    /// </summary>
    public class PrintingConfig : ComponentBase
    {
        [Parameter]
        public ConfigModel Model { get; set; }

        [Inject]
        private IStringLocalizer<ConfigLocalization> L { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "d-flex flex-column px-2");

            AddSection(builder, 2, "printing-general", L["General"].Value, section =>
            {
                section.OpenComponent<PrintingGeneralConfig>(0);
                section.AddComponentParameter(1, nameof(PrintingGeneralConfig.Model), Model);
                section.CloseComponent();
            });

            AddSection(builder, 3, "printing-error", L["Print Errors"].Value, section =>
            {
                section.OpenComponent<PrintingErrorConfig>(0);
                section.AddComponentParameter(1, nameof(PrintingErrorConfig.Model), Model);
                section.CloseComponent();
            });

            AddSection(builder, 4, "printing-dsr", L["Direct Secure Release"].Value, section =>
            {
                section.OpenComponent<PrintingDsrConfig>(0);
                section.AddComponentParameter(1, nameof(PrintingDsrConfig.Model), Model);
                section.CloseComponent();
            });

            builder.CloseElement();
        }

        /// <summary>
        /// The contents of the region are numbered from 0 again. OpenRegion keeps them apart from
        /// the sibling sections.
        /// </summary>
        private static void AddSection(RenderTreeBuilder builder, int sequence, string id, string caption, RenderFragment content)
        {
            builder.OpenRegion(sequence);
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "id", id);
            builder.AddAttribute(2, "class", "d-flex flex-column mb-4");
            builder.OpenElement(3, "h5");
            builder.AddAttribute(4, "class", "border-bottom pb-1");
            builder.AddContent(5, caption);
            builder.CloseElement();
            builder.AddContent(6, content);
            builder.CloseElement();
            builder.CloseRegion();
        }
    }
}
