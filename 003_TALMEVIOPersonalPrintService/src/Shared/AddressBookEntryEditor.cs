using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;

using TALMEVIO.Gateway.API.Models.UserProfile;
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.Director;
using TALMEVIO.PersonalPrint.Service.Models.User;


namespace TALMEVIO.PersonalPrint.Service.Shared;


/// <summary>
/// Modal dialog that adds or edits one address book entry and saves it through the address book
/// service. The parent prepares it with <see cref="Prepare"/>, opens it by DialogId, and reloads
/// its list once OnAddOrEdit reports the saved entry.
/// </summary>
public class AddressBookEntryEditor : ComponentBase
{
    [Inject] private IStringLocalizer<Localization> L { get; set; } = default!;

    [Inject] private IAddressBookService AddressBookService { get; set; } = default!;

    [Inject] private ILogger<AddressBookEntryEditor> Logger { get; set; } = default!;

    /// <summary>
    /// The signed-in user's profile
    /// </summary>
    [Parameter] public UserProfileData Profile { get; set; } = default!;

    /// <summary>
    /// Triggered with the saved entry
    /// </summary>
    [Parameter] public EventCallback<UserAddressBookEntry> OnAddOrEdit { get; set; }

    /// <summary>
    /// Triggered when the dialog is left without saving
    /// </summary>
    [Parameter] public EventCallback OnCancel { get; set; }

    public string DialogId { get; } = "address-book-entry-editor";

    /// <summary>
    /// A copy of the entry being edited, so canceling leaves the caller's entry unchanged.
    /// </summary>
    private UserAddressBookEntry _entry = new();

    private bool _isNew = true;

    private string? _error;

    private readonly List<ConfirmationDialogOption> _dialogOptions =
    [
        new ConfirmationDialogOption { ButtonType = ConfirmationButtonType.Ok, ButtonLabel = "Save" },
        new ConfirmationDialogOption { ButtonType = ConfirmationButtonType.Cancel }
    ];


    /// <summary>
    /// Null prepares a new entry with one empty e-mail destination; an entry is copied for editing.
    /// </summary>
    public void Prepare(UserAddressBookEntry? entry)
    {
        _isNew = entry is null;
        _error = null;
        _entry = entry is null
            ? new UserAddressBookEntry
            {
                Destinations = new List<UserAddressBookEntryDestination>
                {
                    new() { DestinationType = UserAddressBookEntryDestination.EmailType, Destination = string.Empty }
                }
            }
            : new UserAddressBookEntry
            {
                Id = entry.Id,
                Name = entry.Name,
                Destinations = (entry.Destinations ?? []).Select(d => new UserAddressBookEntryDestination
                {
                    Id = d.Id,
                    DestinationType = d.DestinationType,
                    Destination = d.Destination,
                    ExtraData = d.ExtraData
                }).ToList()
            };
        StateHasChanged();
    }

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<ConfirmationModalDialog>(0);
        __builder.AddComponentParameter(1, "DialogId", DialogId);
        __builder.AddComponentParameter(2, "DialogSize", DialogSize.Medium);
        __builder.AddComponentParameter(3, "DialogTitle", _isNew ? L["Add Address Book Entry"].Value : L["Edit Address Book Entry"].Value);
        __builder.AddComponentParameter(4, "Static", true);
        __builder.AddComponentParameter(5, "Options", _dialogOptions);
        __builder.AddComponentParameter(6, "OnOptionChosenAsync", EventCallback.Factory.Create<ConfirmationDialogEventArgs>(this, OnOptionChosenAsync));
        __builder.AddAttribute(7, "BodyContent", (RenderFragment)(body =>
        {
            body.OpenElement(8, "div");
            body.AddAttribute(9, "class", "d-flex flex-column");

            body.OpenElement(10, "label");
            body.AddAttribute(11, "for", "address-book-entry-name");
            body.AddContent(12, L["Name"].Value);
            body.CloseElement();
            body.OpenElement(13, "input");
            body.AddAttribute(14, "id", "address-book-entry-name");
            body.AddAttribute(15, "type", "text");
            body.AddAttribute(16, "class", "form-control");
            body.AddAttribute(17, "value", BindConverter.FormatValue(_entry.Name));
            body.AddAttribute(18, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => _entry.Name = value, _entry.Name));
            body.SetUpdatesAttributeName("value");
            body.CloseElement();

            var index = 0;
            foreach (var destination in _entry.Destinations)
            {
                AddDestination(body, 19, destination, index++);
            }

            body.OpenElement(20, "button");
            body.AddAttribute(21, "type", "button");
            body.AddAttribute(22, "id", "address-book-entry-add-destination");
            body.AddAttribute(23, "class", "btn btn-link mr-auto px-0");
            body.AddAttribute(24, "onclick", EventCallback.Factory.Create(this, AddDestination));
            body.AddContent(25, L["Add destination"].Value);
            body.CloseElement();

            if (!string.IsNullOrEmpty(_error))
            {
                body.OpenElement(26, "div");
                body.AddAttribute(27, "class", "alert alert-danger my-3");
                body.AddAttribute(28, "role", "alert");
                body.AddContent(29, _error);
                body.CloseElement();
            }

            body.CloseElement();
        }));
        __builder.CloseComponent();
    }

    /// <summary>
    /// One destination row: its type, its address and a remove button. The contents of the region
    /// are numbered from 0 again, so the rows share them.
    /// </summary>
    private void AddDestination(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder builder, int sequence, UserAddressBookEntryDestination destination, int index)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "d-flex flex-row align-items-center mt-2");

        builder.OpenElement(2, "select");
        builder.AddAttribute(3, "class", "form-control w-auto mr-2");
        builder.AddAttribute(4, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, e => destination.DestinationType = e.Value?.ToString()));
        foreach (var type in UserAddressBookEntryDestination.SupportedTypes)
        {
            builder.OpenComponent<SelectOption>(5);
            builder.AddComponentParameter(6, nameof(SelectOption.Value), type);
            builder.AddComponentParameter(7, nameof(SelectOption.Text), L[type].Value);
            builder.AddComponentParameter(8, nameof(SelectOption.SelectedValue), destination.DestinationType);
            builder.CloseComponent();
        }
        builder.CloseElement();

        builder.OpenElement(9, "input");
        builder.AddAttribute(10, "id", $"address-book-entry-destination-{index}");
        builder.AddAttribute(11, "type", "text");
        builder.AddAttribute(12, "class", "form-control flex-grow-1");
        builder.AddAttribute(13, "value", BindConverter.FormatValue(destination.Destination));
        builder.AddAttribute(14, "onchange", EventCallback.Factory.CreateBinder(this, (string value) => destination.Destination = value, destination.Destination));
        builder.SetUpdatesAttributeName("value");
        builder.CloseElement();

        builder.OpenElement(15, "button");
        builder.AddAttribute(16, "type", "button");
        builder.AddAttribute(17, "class", "btn btn-link");
        builder.AddAttribute(18, "title", L["Remove destination"].Value);
        builder.AddAttribute(19, "onclick", EventCallback.Factory.Create(this, () => _entry.Destinations.Remove(destination)));
        builder.AddMarkupContent(20, "<span class=\"bi bi-x\"></span>");
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseRegion();
    }

    private void AddDestination()
    {
        _entry.Destinations.Add(new UserAddressBookEntryDestination
        {
            DestinationType = UserAddressBookEntryDestination.EmailType,
            Destination = string.Empty
        });
    }

    /// <summary>
    /// Save requires a name and an address for every destination. A failed save keeps the dialog
    /// open with the error.
    /// </summary>
    private async Task OnOptionChosenAsync(ConfirmationDialogEventArgs e)
    {
        if (e.Option != ConfirmationButtonType.Ok)
        {
            await OnCancel.InvokeAsync();
            return;
        }

        if (string.IsNullOrWhiteSpace(_entry.Name))
        {
            _error = L["Please enter a name."].Value;
            return;
        }

        if (_entry.Destinations.Count == 0 || _entry.Destinations.Any(d => string.IsNullOrWhiteSpace(d.Destination)))
        {
            _error = L["Please enter an address for every destination."].Value;
            return;
        }

        try
        {
            _error = null;
            var saved = await AddressBookService.AddOrUpdateEntryAsync(_entry);
            await OnAddOrEdit.InvokeAsync(saved ?? _entry);
        }
        catch (Exception ex)
        {
            Logger.LogError(ex, "Saving the address book entry failed");
            _error = L["Error saving address book changes to the server."].Value;
        }
    }
}
