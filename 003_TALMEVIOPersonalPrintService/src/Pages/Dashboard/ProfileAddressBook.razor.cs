/*
 * Renders the address book section of a user profile dashboard: a header, one AddressBookEntryRow
 * per entry, an add button and a single shared AddressBookEntryEditor. Adding and editing both
 * prepare that editor and open its modal dialog through JS interop. The editor's completion
 * callback closes the dialog and reloads the entries from AddressBookService, and deletes go
 * straight to the service before the same reload. The profile's entry list is changed in place and
 * normalized so that neither it nor any entry's Destinations list is null after initialization or
 * a successful refresh. GetDriverSteps supplies guided-tour steps keyed to element ids rendered
 * here.
 */
using TALMEVIO.Gateway.API.Models.UserProfile;
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.Director;
using TALMEVIO.PersonalPrint.Service.Models.User;
using TALMEVIO.PersonalPrint.Service.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using Microsoft.JSInterop;
using UserProfile = TALMEVIO.Gateway.API.Models.UserProfile.UserProfile;

namespace TALMEVIO.PersonalPrint.Service.Pages.Dashboard;

public class ProfileAddressBook : ComponentBase
{
    #region Injected Properties
    
    [Inject]
    private ILogger<ProfileAddressBook> Logger { get; set; }
    
    [Inject]
    private IStringLocalizer<Localization> L { get; set; }

    [Inject]
    private IAddressBookService AddressBookService { get; set; }

    [Inject]
    private IJSRuntime JSRuntime { get; set; }
    
    #endregion
    
    /// <summary>
    /// Required: initialization and rendering dereference Profile.Profile without a null check. The
    /// same object is passed to the editor, so both components work on one instance.
    /// </summary>
    [Parameter]
    public UserProfileData Profile { get; set; }

    /// <summary>
    /// Filled in by the reference capture in BuildRenderTree, so it is only set after the first
    /// render. The add, edit and close handlers run from UI events, which come after that render.
    /// </summary>
    private AddressBookEntryEditor _editor;

    #region Layout

    /// <summary>
    /// Sequence numbers are fixed per source position because Blazor's diffing relies on them. The
    /// loop reuses 11–14 for every row, and any new element needs its own unused number.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "id", "profile-section-address-book");
        builder.AddAttribute(2, "class", "d-flex flex-column h-100");

        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "d-flex flex-row feature-header");
        builder.OpenElement(5, "h1");
        builder.AddContent(6, L["Address Book Preferences"].Value);
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(7, "\n    ");

        builder.OpenElement(8, "div");
        builder.AddAttribute(9, "id", "address-book-entry-list");
        builder.AddAttribute(10, "class", "d-flex flex-column flex-grow-1 flex-shrink-1 overflow-auto feature-section");
        // Rows carry no key, so when the list changes Blazor matches existing rows to entries by
        // position.
        foreach (var entry in Profile.Profile.AddressBookEntries)
        {
            builder.OpenComponent<AddressBookEntryRow>(11);
            // The callbacks are bound to this component, so a row's edit or delete request comes
            // back here with that row's entry.
            builder.AddComponentParameter(12, "OnEdit", EventCallback.Factory.Create<UserAddressBookEntry>(this, OnEditEntry));
            builder.AddComponentParameter(13, "OnDelete", EventCallback.Factory.Create<UserAddressBookEntry>(this, OnDeleteEntryAsync));
            builder.AddComponentParameter(14, "Entry", entry);
            builder.CloseComponent();
        }
        builder.CloseElement();
        builder.AddMarkupContent(15, "\n    ");

        builder.OpenElement(16, "div");
        builder.AddAttribute(17, "class", "d-flex flex-row flex-shrink-0 m-3");
        builder.OpenElement(18, "button");
        builder.AddAttribute(19, "id", "add-address-book-entry");
        builder.AddAttribute(20, "type", "button");
        builder.AddAttribute(21, "class", "btn btn-primary btn-block");
        builder.AddAttribute(22, "style", "max-width: 280px");
        builder.AddAttribute(23, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, AddNewEntry));
        builder.AddMarkupContent(24, "<i class=\"oi oi-plus pr-3\"></i>");
        builder.AddContent(25, L["Add a New Entry"].Value);
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
        builder.AddMarkupContent(26, "\n\n");

        // Only one editor is rendered, and it is reused for both adding and editing; Prepare sets
        // which mode it is in before the dialog opens.
        builder.OpenComponent<AddressBookEntryEditor>(27);
        builder.AddComponentParameter(28, "Profile", Profile);
        builder.AddComponentParameter(29, "OnAddOrEdit", EventCallback.Factory.Create<UserAddressBookEntry>(this, OnAddOrEditCompleteAsync));
        builder.AddComponentParameter(30, "OnCancel", EventCallback.Factory.Create(this, OnAddCanceled));
        builder.AddComponentReferenceCapture(31, component => _editor = (AddressBookEntryEditor)component);
        builder.CloseComponent();
    }

    #endregion

    #region Helpers
    
    protected override void OnInitialized()
    {
        base.OnInitialized();

        // Runs before the first render, so the foreach over AddressBookEntries in BuildRenderTree
        // never sees a null list.
        EnsureEntriesHaveDestinationList();
    }

    /// <summary>
    /// Replaces null collections with empty lists in place on the shared profile object.
    /// RefreshAsync calls it again after every reload.
    /// </summary>
    private void EnsureEntriesHaveDestinationList()
    {
        var userProfile = Profile.Profile;
        
        if (userProfile.AddressBookEntries == null)
            userProfile.AddressBookEntries = new List<UserAddressBookEntry>();

        foreach (var entry in Profile.Profile.AddressBookEntries)
        {
            if (entry.Destinations == null)
                entry.Destinations = new List<UserAddressBookEntryDestination>();
        }
    }

    /// <summary>
    /// Shows a loading overlay, reloads every entry from the service and closes the overlay in
    /// finally, whether or not the fetch succeeded.
    /// </summary>
    private async Task RefreshAsync()
    {
        await JSRuntime.DisplayLoadingAsync();

        // The list is cleared before the fetch, so a failed fetch leaves it empty until the next
        // successful refresh.
        Profile.Profile.AddressBookEntries.Clear();

        try
        {
            var userProfile = Profile.Profile;
            var entries = await AddressBookService.GetEntriesAsync();

            // Replaces the list object with a fresh copy, and the new entries are then normalized
            // by the call below.
            userProfile.AddressBookEntries = entries.ToList();
            EnsureEntriesHaveDestinationList();
        }
        catch (Exception ex)
        {
            await JSRuntime.DisplayErrorAsync("Address Book Error", "Error retrieving address book entries.", ex);
        }
        finally
        {
            await JSRuntime.CloseLoadingAsync();
        }
    }
    
    #endregion

    private void AddNewEntry()
    {
        // Passing null prepares the editor for a new entry, while OnEditEntry passes the existing
        // entry.
        _editor.Prepare(null);
        
        JSRuntime.DisplayModalDialogAsync(_editor.DialogId);
    }

    private void OnEditEntry(UserAddressBookEntry entry)
    {
        _editor.Prepare(entry);
        
        JSRuntime.DisplayModalDialogAsync(_editor.DialogId);
    }

    /// <summary>
    /// A failed delete is reported in an error dialog, but the refresh after finally still runs.
    /// The view therefore always reloads from the server, and the user sees two loading overlays
    /// one after the other.
    /// </summary>
    private async Task OnDeleteEntryAsync(UserAddressBookEntry entry)
    {
        try
        {
            await JSRuntime.DisplayLoadingAsync();

            Logger.LogDebug("Deleting address book entry...");

            await AddressBookService.DeleteEntryAsync(entry);

            Logger.LogDebug("Address book entry deleted.");
        }
        catch (Exception ex)
        {
            await JSRuntime.DisplayErrorAsync("Address Book Error", "Error saving address book changes to the server.", ex);
        }
        finally
        {
            await JSRuntime.CloseLoadingAsync();
        }
        
        await RefreshAsync();
    }

    private async Task OnAddOrEditCompleteAsync(UserAddressBookEntry entry)
    {
        // The dialog is closed first, and then the list is reloaded from the service instead of
        // merging the passed entry into the list locally.
        await JSRuntime.CloseModalDialogAsync(_editor.DialogId);
        
        await RefreshAsync();
    }

    private void OnAddCanceled()
    {
        JSRuntime.CloseModalDialogAsync(_editor.DialogId);
    }

    /// <summary>
    /// Re-rendering looks up every L[...] string again, which switches the visible text to the new
    /// language.
    /// </summary>
    public void LanguageChanged()
    {
        StateHasChanged();
    }
    
    /// <summary>
    /// The selectors must match the ids rendered in BuildRenderTree, "address-book-entry-list" and
    /// "add-address-book-entry". Renaming either id without changing the selector detaches that
    /// tour step from its element.
    /// </summary>
    public static List<DriverStep> GetDriverSteps(IStringLocalizer<Localization> L)
    {
        return new List<DriverStep>
        {
            new()
            {
                element = "#address-book-entry-list",
                popover = new()
                {
                    title = L["Address Book"],
                    description = L["Manage the contacts in your address book."],
                    position = "left"
                }
            },
            new()
            {
                element = "#add-address-book-entry",
                popover = new()
                {
                    title = L["Add a New Entry"],
                    description = L["You can add new entries to your address book here."]
                }
            },
        };
    }
}
