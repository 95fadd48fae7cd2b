using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;


namespace TALMEVIO.PersonalPrint.Service.Shared;


/// <summary>
/// First, previous, next and last page buttons around a status text such as "1 - 25 of 80". The
/// parent does the paging; this component only reports the clicks.
/// </summary>
public class PaginationComponent : ComponentBase
{
    /// <summary>
    /// Localized string provider injected from .NET
    /// </summary>
    [Inject] private IStringLocalizer<Localization> L { get; set; } = default!;

    /// <summary>
    /// Already localized paging status
    /// </summary>
    [Parameter] public string LocalizedPaginationStatus { get; set; } = default!;

    [Parameter] public EventCallback FirstPageAsync { get; set; }

    [Parameter] public EventCallback PrevPageAsync { get; set; }

    [Parameter] public EventCallback NextPageAsync { get; set; }

    [Parameter] public EventCallback LastPageAsync { get; set; }


    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "class", "pagination d-flex flex-row align-items-center");
        AddButton(__builder, 2, "pagination-first", "bi bi-chevron-bar-left", L["First page"].Value, FirstPageAsync);
        AddButton(__builder, 3, "pagination-prev", "bi bi-chevron-left", L["Previous page"].Value, PrevPageAsync);
        __builder.OpenElement(4, "span");
        __builder.AddAttribute(5, "class", "pagination-status mx-2");
        __builder.AddContent(6, LocalizedPaginationStatus);
        __builder.CloseElement();
        AddButton(__builder, 7, "pagination-next", "bi bi-chevron-right", L["Next page"].Value, NextPageAsync);
        AddButton(__builder, 8, "pagination-last", "bi bi-chevron-bar-right", L["Last page"].Value, LastPageAsync);
        __builder.CloseElement();
    }

    /// <summary>
    /// The contents of the region are numbered from 0 again, so the four buttons share them.
    /// </summary>
    private static void AddButton(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder builder, int sequence, string id, string icon, string title, EventCallback onClick)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "button");
        builder.AddAttribute(1, "id", id);
        builder.AddAttribute(2, "type", "button");
        builder.AddAttribute(3, "class", "btn btn-link px-2");
        builder.AddAttribute(4, "title", title);
        builder.AddAttribute(5, "onclick", onClick);
        builder.OpenElement(6, "span");
        builder.AddAttribute(7, "class", icon);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }
}
