/*
 * Lets the user pick which print server remote jobs come from, using the IPP URIs offered by the
 * VPSX URI provider. Nothing is rendered until the first render has loaded the choices, and the
 * selector stays hidden while there is at most one choice. Once loaded, the current URI is
 * reported to the parent through OnJobSourceChanged. Later selections are stored back into the
 * provider before the parent is told.
 */
using TALMEVIO.PersonalPrint.Service.Services.IPP;
using TALMEVIO.PersonalPrint.Service.Services.VPSX;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;

namespace TALMEVIO.PersonalPrint.Service.Pages.Dashboard.Jobs;

public class JobSourceComponent : ComponentBase
{
    [Inject]
    IVpsxIppUriProvider VpsxIppUriProvider { get; set; } = default!;

    [Inject]
    IStringLocalizer<Localization> L { get; set; } = default!;

    [Inject]
    IPrintServerPrinterSource PrinterSource { get; set; } = default!;

    [Inject]
    Services.Print.ILocalVpsxPrinterSource LocalVpsxPrinterSource { get; set; } = default!;

    private List<string> Uris { get; set; } = new List<string>();
    public string SelectedVpsxUri { get; private set; } = string.Empty;

    [Parameter]
    public EventCallback<string> OnJobSourceChanged { get; set; }

    [Parameter]
    public EventCallback<int> OnJobSourceCountChanged { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Uris starts empty, so the first render produces no markup; OnAfterRenderAsync fills the
        // list and calls StateHasChanged to render again.
        if (!IsShown())
        {
            return;
        }

        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "id", "job-source");
        builder.AddAttribute(2, "class", "mb-1");

        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "d-flex flex-row feature-header");
        builder.OpenElement(5, "h1");
        builder.AddContent(6, L["Job Source"].Value);
        builder.CloseElement();
        builder.CloseElement();

        builder.AddMarkupContent(7, "\n        ");

        builder.OpenElement(8, "div");
        builder.AddAttribute(9, "class", "feature-section");
        builder.OpenElement(10, "div");
        builder.AddAttribute(11, "class", "d-flex flex-row px-2 py-1 align-items-center");
        builder.AddAttribute(12, "title", L["Select the source server for remote jobs."].Value);
        builder.OpenElement(13, "select");
        builder.AddAttribute(14, "class", "form-control w-100 clickable");
        builder.AddAttribute(15, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, JobSourceUriChangedAsync));
        foreach (var uri in Uris)
        {
            builder.OpenComponent<Shared.SelectOption>(16);
            builder.AddComponentParameter(17, "Value", uri);
            // Each option's value is the full URI string, while its label shows only the host
            // taken from it.
            builder.AddComponentParameter(18, "Text", IppUtils.GetHostFromUri(uri));
            builder.AddComponentParameter(19, "SelectedValue", SelectedVpsxUri);
            builder.CloseComponent();
        }
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender)
        {
            // Loading happens only on the first render. A null current URI leaves SelectedVpsxUri
            // null, and a null choice list becomes an empty list, which keeps the selector hidden.
            var currentUri = await this.VpsxIppUriProvider.GetCurrentUriAsync();
            this.SelectedVpsxUri = currentUri?.ToString();

            var choices = await this.VpsxIppUriProvider.GetUriChoicesAsync();
            this.Uris = choices?.Select(x => x.ToString()).ToList() ?? new List<string>();
            // The parent is notified of the current source whether or not the selector is shown.
            await this.OnJobSourceChanged.InvokeAsync(this.SelectedVpsxUri);
            StateHasChanged();
        }
    }

    public bool IsShown() => Uris.Count > 1;


    private async Task JobSourceUriChangedAsync(ChangeEventArgs e)
    {
        // A value that is not an absolute URI is ignored: the provider is not changed and no event
        // is raised.
        if (!Uri.TryCreate(e.Value.ToString(), UriKind.Absolute, out var uri))
        {
            return;
        }
        VpsxIppUriProvider.SetCurrentUri(uri);

        await OnJobSourceChanged.InvokeAsync(e.Value.ToString());
    }

}
