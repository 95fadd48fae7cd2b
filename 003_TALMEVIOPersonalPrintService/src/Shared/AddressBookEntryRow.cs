using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;

using TALMEVIO.Gateway.API.Models.UserProfile;


namespace TALMEVIO.PersonalPrint.Service.Shared;


/// <summary>
/// One address book entry: its name, its destinations and the edit and delete buttons. The parent
/// does the editing and deleting.
/// </summary>
public class AddressBookEntryRow : ComponentBase
{
    /// <summary>
    /// Localized string provider injected from .NET
    /// </summary>
    [Inject] private IStringLocalizer<Localization> L { get; set; } = default!;

    /// <summary>
    /// The entry shown
    /// </summary>
    [Parameter] public UserAddressBookEntry Entry { get; set; } = default!;

    /// <summary>
    /// Triggered with the entry when its edit button is clicked
    /// </summary>
    [Parameter] public EventCallback<UserAddressBookEntry> OnEdit { get; set; }

    /// <summary>
    /// Triggered with the entry when its delete button is clicked
    /// </summary>
    [Parameter] public EventCallback<UserAddressBookEntry> OnDelete { get; set; }


    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "class", "address-book-entry d-flex flex-row w-100 my-1 surface-3 feature-item");

        __builder.OpenElement(2, "div");
        __builder.AddAttribute(3, "class", "d-flex flex-column flex-grow-1 flex-shrink-1");
        __builder.OpenElement(4, "span");
        __builder.AddAttribute(5, "class", "font-weight-bold");
        __builder.AddContent(6, Entry?.Name);
        __builder.CloseElement();
        foreach (var destination in Entry?.Destinations ?? [])
        {
            __builder.OpenElement(7, "span");
            __builder.AddAttribute(8, "class", "address-book-destination");
            __builder.AddContent(9, L[destination.DestinationType ?? string.Empty].Value + ": " + destination.Destination);
            __builder.CloseElement();
        }
        __builder.CloseElement();

        __builder.OpenElement(10, "div");
        __builder.AddAttribute(11, "class", "d-flex flex-row flex-grow-0 flex-shrink-0 align-items-center");
        __builder.OpenElement(12, "button");
        __builder.AddAttribute(13, "type", "button");
        __builder.AddAttribute(14, "class", "btn btn-link");
        __builder.AddAttribute(15, "title", L["Edit"].Value);
        __builder.AddAttribute(16, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnEdit.InvokeAsync(Entry)));
        __builder.AddMarkupContent(17, "<span class=\"bi bi-pencil\"></span>");
        __builder.CloseElement();
        __builder.OpenElement(18, "button");
        __builder.AddAttribute(19, "type", "button");
        __builder.AddAttribute(20, "class", "btn btn-link");
        __builder.AddAttribute(21, "title", L["Delete"].Value);
        __builder.AddAttribute(22, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnDelete.InvokeAsync(Entry)));
        __builder.AddMarkupContent(23, "<span class=\"bi bi-trash\"></span>");
        __builder.CloseElement();
        __builder.CloseElement();

        __builder.CloseElement();
    }
}
