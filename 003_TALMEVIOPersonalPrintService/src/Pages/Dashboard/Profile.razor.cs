/*
 * A Blazor dashboard page that shows the user's profile settings as a vertical list of tabs, with
 * one content pane per tab. On initialization it restores the last active tab from session data
 * and loads the profile model, filling in defaults for the general settings. It then asks the
 * gateway-backed services which optional features are available and builds the tab list, and
 * rendering emits only the panes whose tabs made it into that list. Most child panes receive the
 * same Model instance and are captured into fields, so the page can tell them about a language
 * change and ask some of them for popover steps. Clicking a tab saves its id to session data and
 * rebuilds the popover steps for that tab.
 */
using TALMEVIO.Gateway.API.Models.AppIntegrations;
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.AppIntegrations;
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.Director;
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.Gateway;
using TALMEVIO.PersonalPrint.Service.Models.User;
using TALMEVIO.PersonalPrint.Service.Pages.Dashboard.AppIntegrations;
using TALMEVIO.PersonalPrint.Service.Services.Capabilities;
using TALMEVIO.PersonalPrint.Service.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using Microsoft.JSInterop;
using System.Web;
// ReSharper disable InconsistentNaming

namespace TALMEVIO.PersonalPrint.Service.Pages.Dashboard;

[Layout(typeof(DashboardSidebarLayout))]
[Route("/dashboard/profile")]
public class Profile : ComponentBase
{
    /// <summary>
    /// These ids are stored in session data as the active tab and appear in element ids such as
    /// "tab-general". A saved id that matches no tab in _tabs leaves every nav link and every pane
    /// without the active class.
    /// </summary>
    private static class TabId
    {
        public const string General = "general";
        public const string SecurePrint = "secure-print";
        public const string Delegates = "delegates";
        public const string SecureScan = "secure-scan";
        public const string AddressBook = "address-book";
        public const string MfpCode = "mfp-code";
        public const string PpmBroker = "ppm-broker";
        public const string ManualDeployments = "manual-deployments";
        public const string AppIntegrations = "app-integrations";
    }

    [Inject] private IAppIntegrationsSource AppIntegrationsSource { get; set; } = null!;
    [Inject] private GatewayPrintServerCapabilities GatewayPrintServerCapabilities { get; set; } = null!;
    [Inject] private ILogger<Profile> Logger { get; set; } = null!;
    [Inject] private IStringLocalizer<Localization> L { get; set; } = null!;
    [Inject] private IUserServiceGatewayInteraction GatewayInteraction { get; set; } = null!;
    [Inject] private IProfileService ProfileService { get; set; } = null!;
    [Inject] private IJSRuntime JSRuntime { get; set; } = null!;

    /// <summary>
    /// Starts as an empty instance so any render before OnInitializedAsync finishes has a non-null
    /// object to pass down. GetProfileAsync later replaces it, and the next render passes the new
    /// instance to the child components.
    /// </summary>
    private UserProfileData Model { get; set; } = new();

    /// <summary>
    /// Null until OnInitializedAsync calls LoadActiveTab. That happens before the first await, so
    /// the active tab is known before the profile finishes loading.
    /// </summary>
    private string ActiveTab { get; set; }

    /// <summary>
    /// Each of these is set by a reference capture only once its pane has been rendered. Each stays
    /// null while its tab is absent from _tabs, which is why callers use the null-conditional
    /// operator.
    /// </summary>
    private ProfilePrint _print;
    private ProfileDelegates _delegates;
    private ProfileScan _scan;
    private ProfileAddressBook _addressBook;
    private ProfileMfpCode _mfpCode;
    private ProfileBroker _broker;
    private ProfileAppIntegrations _appIntegrations;

    /// <summary>
    /// Session key for the active tab. Loading passes DoNotRemoveValue so the same value can be
    /// read again on later visits to the page.
    /// </summary>
    private const string SaveKey = "Profile.ActiveTab";

    /// <summary>
    /// The render tree is written by hand, so each sequence number is tied to one source position,
    /// which Blazor's diffing relies on. The loop reuses 11 to 21 for every link, and every tab
    /// pane except the general one appears only when IsTabVisible finds its id.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "id", "page-content-profile");
        builder.AddAttribute(2, "class", "container-fluid d-flex flex-column h-100 p-0");
        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "d-flex flex-row h-100");

        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "col-3 py-3 overflow-auto surface-1");
        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "class", "nav flex-column nav-pills");
        builder.AddAttribute(9, "role", "tablist");
        builder.AddAttribute(10, "aria-orientation", "vertical");

        // Tab order follows _tabs. For example, General, Secure Print and Delegates get tabindex
        // 1, 2 and 3.
        var tabIndex = 1;
        foreach (var tab in _tabs)
        {
            var active = tab.Id == ActiveTab ? "active" : "";
            builder.OpenElement(11, "a");
            builder.AddAttribute(12, "class", $"nav-link {active} clickable {tab.Classes}");
            builder.AddAttribute(13, "id", $"tab-{tab.Id}");
            builder.AddAttribute(14, "data-toggle", "pill");
            builder.AddAttribute(15, "role", "tab");
            builder.AddAttribute(16, "aria-controls", $"content-{tab.Id}");
            builder.AddAttribute(17, "aria-selected", active);
            builder.AddAttribute(18, "tabindex", tabIndex);
            // Each foreach iteration has its own tab variable, so every link's callback passes the
            // id of its own tab rather than the last one.
            builder.AddAttribute(19, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => ProfileTabClickedAsync(tab.Id)));
            builder.AddAttribute(20, "title", L[tab.Title].Value);
            builder.AddContent(21, L[tab.Name].Value);
            builder.CloseElement();
            tabIndex++;
        }

        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(22, "div");
        builder.AddAttribute(23, "class", "d-flex flex-column w-100 surface-2 feature-page");
        builder.OpenElement(24, "div");
        builder.AddAttribute(25, "class", "tab-content h-100");
        builder.AddAttribute(26, "id", "v-pills-tabContent");

        // The general pane is rendered without checking _tabs. If loading failed and _tabs is
        // empty, it is the only pane, and it has no nav link.
        AddTabPane(builder, 27, TabId.General, "general", general =>
        {
            general.OpenComponent<ProfileGeneral>(0);
            general.AddComponentParameter(1, "Profile", Model);
            general.AddComponentParameter(2, "OnLanguageChanged", EventCallback.Factory.Create(this, LanguageChangedAsync));
            general.CloseComponent();
        });

        if (IsTabVisible(TabId.SecurePrint))
        {
            // The contentName argument sets the pane's element id, so this pane's id is
            // "content-print", not one built from the tab id.
            AddTabPane(builder, 28, TabId.SecurePrint, "print",
                ProfileComponent<ProfilePrint>(x => _print = (ProfilePrint)x));
        }

        if (IsTabVisible(TabId.Delegates))
        {
            AddTabPane(builder, 29, TabId.Delegates, "delegates",
                ProfileComponent<ProfileDelegates>(x => _delegates = (ProfileDelegates)x));
        }

        if (IsTabVisible(TabId.SecureScan))
        {
            AddTabPane(builder, 30, TabId.SecureScan, "scan",
                ProfileComponent<ProfileScan>(x => _scan = (ProfileScan)x));
        }

        if (IsTabVisible(TabId.AddressBook))
        {
            AddTabPane(builder, 31, TabId.AddressBook, "address-book",
                ProfileComponent<ProfileAddressBook>(x => _addressBook = (ProfileAddressBook)x));
        }

        if (IsTabVisible(TabId.MfpCode))
        {
            AddTabPane(builder, 32, TabId.MfpCode, "scan",
                ProfileComponent<ProfileMfpCode>(x => _mfpCode = (ProfileMfpCode)x));
        }

        if (IsTabVisible(TabId.PpmBroker))
        {
            AddTabPane(builder, 33, TabId.PpmBroker, "broker",
                ProfileComponent<ProfileBroker>(x => _broker = (ProfileBroker)x));
        }

        if (IsTabVisible(TabId.ManualDeployments))
        {
            // This pane gets neither the profile model nor a reference capture, so the page keeps
            // no handle to it.
            AddTabPane(builder, 34, TabId.ManualDeployments, "manual-deployments", deployments =>
            {
                deployments.OpenComponent<ManualDeployments>(0);
                deployments.CloseComponent();
            });
        }

        if (IsTabVisible(TabId.AppIntegrations))
        {
            AddTabPane(builder, 35, TabId.AppIntegrations, "app-integrations", integrations =>
            {
                integrations.OpenComponent<ProfileAppIntegrations>(0);
                // Unlike the other panes, this one is given the integration list fetched by
                // RetrieveAppIntegrationsAsync rather than the profile model.
                integrations.AddComponentParameter(1, "IntegrationSettings", _appIntegrationUserSettings);
                integrations.AddComponentReferenceCapture(2, x => _appIntegrations = (ProfileAppIntegrations)x);
                integrations.CloseComponent();
            });
        }

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// OpenRegion gives each pane its own sequence-number space. The inner numbers 0 to 5 therefore
    /// never clash with the outer ones, and each pane keeps a stable identity when other panes come
    /// and go.
    /// </summary>
    private void AddTabPane(RenderTreeBuilder builder, int sequence, string tabId, string contentName, RenderFragment content)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "tab-pane h-100 fade " + (ActiveTab == tabId ? "show active" : ""));
        builder.AddAttribute(2, "id", $"content-{contentName}");
        builder.AddAttribute(3, "aria-labelledby", $"tab-{contentName}");
        builder.AddAttribute(4, "role", "tabpanel");
        builder.AddContent(5, content);
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// Returns a fragment that renders TComponent with the current Model as its "Profile"
    /// parameter. The fragment hands the created instance to captureReference, and each caller
    /// casts it to the concrete type for its field.
    /// </summary>
    private RenderFragment ProfileComponent<TComponent>(Action<object> captureReference) where TComponent : IComponent => builder =>
    {
        builder.OpenComponent<TComponent>(0);
        builder.AddComponentParameter(1, "Profile", Model);
        builder.AddComponentReferenceCapture(2, captureReference);
        builder.CloseComponent();
    };

    /// <summary>
    /// Returns General unless the session holds a non-empty saved id. The saved id is not checked
    /// against the tabs that will actually be built.
    /// </summary>
    private static string LoadActiveTab()
    {
        var activeTab = TabId.General;

        var saveActiveTab = SessionData.Load(SaveKey, SessionDataLoadOptions.DoNotRemoveValue);
        if (string.IsNullOrEmpty(saveActiveTab) == false)
        {
            activeTab = saveActiveTab;
        }

        return activeTab;
    }

    /// <summary>
    /// The order matters: app integrations must be fetched before DetermineTabs, because it reads
    /// _appIntegrationUserSettings. The tabs must exist before the popover steps are built from
    /// them. The finally block closes the loading overlay on both success and failure.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {

        ActiveTab = LoadActiveTab();

        try
        {
            await JSRuntime.DisplayLoadingAsync();

            Logger.LogDebug("Retrieving profile preferences");
            Model = await ProfileService.GetProfileAsync();
            // ReSharper disable once PatternAlwaysOfType
            Model.Profile.General ??= new();

            // These defaults replace only null values, so an empty DateDelimiter or DateFormat
            // string is kept as is.
            Model.Profile.General.DateDelimiter ??= "/";
            Model.Profile.General.Language ??= "";
            Model.Profile.General.DateFormat ??= "YYYY/MM/DD";

            Logger.LogDebug("Retrieved profile preferences successfully");

            // fallback to default "Automatic" language selection if none present, 
            // one reason this maybe the case is from a recent app upgrade,
            // and the profile was created before language profile option was available.
            if (string.IsNullOrEmpty(Model.Profile.General.Language))
            {
                Model.Profile.General.Language = "Automatic";
            }

            Logger.LogDebug("Checking for available app integrations");
            await RetrieveAppIntegrationsAsync();

            // If an exception occurs before this point, _tabs stays empty, and only the general
            // pane renders.
            await DetermineTabs();

            StateHasChanged();

            // These first steps cover the tab list as a whole, one per tab. UpdateDriverStepsAsync
            // later replaces them with steps for the selected pane.
            await DriverHelper.UpdateDriverStepsAsync(JSRuntime, GetDriverSteps().ToList());
        }
        catch (Exception e)
        {
            // Errors from any step above, including the feature and integration lookups, end here.
            Logger.LogError(e, "Failed to load profile preferences");
            await JSRuntime.DisplayErrorAsync(L["Preferences Error"], L["Failed to load preferences from the server."], e);
        }
        finally
        {
            await JSRuntime.CloseLoadingAsync();
        }
    }

    /// <summary>
    /// The single source for which tabs exist: it drives the nav links, pane visibility through
    /// IsTabVisible, and the initial popover steps. The order in which tabs are added is the
    /// display order.
    /// </summary>
    private readonly List<Tab> _tabs = [];

    /// <summary>
    /// Clears the list first, so calling it again rebuilds the tabs instead of adding duplicates.
    /// With a null Model it returns with no tabs at all.
    /// </summary>
    private async Task DetermineTabs()
    {
        _tabs.Clear();

        if (Model is null)
        {
            return;
        }

        _tabs.Add(new Tab
        {
            Id = TabId.General,
            Name = "General",
            Title = "Change general settings like language.",
            DriverTitle = L["General Profile Options"],
            DriverDescription = L["Click here to change your UI preferences"]
        });

        var isSecurePrintActive = Model.IsSecurePrintLicensed && Model.Profile.ShowSecurePrint;
        if (isSecurePrintActive)
        {
            _tabs.Add(new Tab
            {
                Id = TabId.SecurePrint,
                Name = "Secure Print",
                Title = "Change Secure Print settings like automatic release, queue time, and retain time.",
                DriverTitle = L["Secure Print Options"],
                DriverDescription = L["Click here to change your Secure Print preferences"]
            });
        }

        // Delegates needs the Secure Print licence but not ShowSecurePrint. It gets the "ml-4"
        // indent only when the Secure Print tab is also shown. For example, licensed,
        // ShowSecurePrint false, ShowDelegates true and Delegate.IsAllowed true give an unindented
        // Delegates tab.
        if (Model.IsSecurePrintLicensed && Model.Profile.ShowDelegates && Model.Profile.Delegate.IsAllowed)
        {
            _tabs.Add(new Tab
            {
                Id = TabId.Delegates,
                Name = "Delegates",
                Title = "Change Delegate settings like if jobs should be delegated, and the list of default delegates.",
                Classes = isSecurePrintActive ? "ml-4" : string.Empty,
                DriverTitle = L["Delegate Options"],
                DriverDescription = L["Click here to change your Delegate preferences"]
            });
        }

        var isSecureScanActive = Model.IsSecureScanLicensed && Model.Profile.ShowSecureScan;
        if (isSecureScanActive)
        {
            _tabs.Add(new Tab
            {
                Id = TabId.SecureScan,
                Name = "Secure Scan",
                Title = "Change Secure Scan settings like the default folder.",
                DriverTitle = L["Secure Scan Options"],
                DriverDescription = L["Click here to change your Secure Scan preferences"]
            });
        }

        // Address Book follows the same pattern under Secure Scan: it needs only the scan licence
        // and its own flag, and is indented only when the Secure Scan tab is present.
        if (Model.IsSecureScanLicensed &&
            Model.Profile.ShowAddressBook)
        {
            _tabs.Add(new Tab
            {
                Id = TabId.AddressBook,
                Name = "Address Book",
                Title = "Manage the contacts in your address book.",
                Classes = isSecureScanActive ? "ml-4" : string.Empty,
                DriverTitle = L["Address Book Options"],
                DriverDescription = L["Click here to change your Address Book preferences"]
            });
        }

        // This awaits a print-server feature query, so DetermineTabs can throw if that request
        // fails.
        var myCodeButtonVisible = await IsMyCodeButtonVisibleAsync();
        if (myCodeButtonVisible)
        {
            _tabs.Add(new Tab
            {
                Id = TabId.MfpCode,
                Name = "My Code",
                Title = "View or Modify My Code.",
                DriverTitle = L["My Code"],
                DriverDescription = L["Click here to view/modify your Code"]
            });
        }

        // The broker allowance adds two tabs together, PPM Broker followed by Manual Deployments.
        if (GatewayInteraction.IsPpmBrokerAllowed())
        {
            _tabs.Add(new Tab
            {
                Id = TabId.PpmBroker,
                Name = "PPM Broker",
                Title = "Manage this instance of PPM as a broker.",
                DriverTitle = L["PPM Broker"],
                DriverDescription = L["Manage this Personal Print Manager instance as a request broker for operations initiated from a remote server."],
            });

            _tabs.Add(new Tab
            {
                Id = TabId.ManualDeployments,
                Name = "Manual Deployments",
                Title = "Deploy the MFPs waiting for a manual deployment through this broker.",
                DriverTitle = L["Manual Deployments"],
                DriverDescription = L["Click here to deploy the MFPs waiting for a manual deployment"],
            });
        }

        // The null-conditional check covers the list being null, which can happen when the
        // integration source returns null, as well as it being empty.
        if (_appIntegrationUserSettings?.Any() == true)
        {
            _tabs.Add(new Tab
            {
                Id = TabId.AppIntegrations,
                Name = "App Integrations",
                Title = "Manage your registrations with third party integrations.",
                DriverTitle = L["App Integrations"],
                DriverDescription = L["Manage your registrations with third party integrations."],
            });
        }
    }

    /// <summary>
    /// A linear scan of _tabs, called once per optional pane on every render.
    /// </summary>
    private bool IsTabVisible(string id) => _tabs.Any(x => x.Id == id);

    /// <summary>
    /// Name and Title are used as localization keys at render time, so they follow language
    /// changes. DriverTitle and DriverDescription are localized once, when DetermineTabs builds the
    /// tab.
    /// </summary>
    private class Tab
    {
        public string Id { get; init; }
        public string Name { get; init; }
        public string Title { get; init; } = string.Empty;
        public string Classes { get; init; } = string.Empty;
        public string DriverTitle { get; init; } = string.Empty;
        public string DriverDescription { get; init; } = string.Empty;
        public bool RequiresPrint { get; init; }
        public bool RequiresScan { get; init; }
        public bool RequiresMfpCodeReadOrWrite { get; init; }
        public bool RequiresIntegrations { get; init; }
    }

    /// <summary>
    /// Each step targets "#tab-{Id}", which matches the anchor id written in BuildRenderTree, so
    /// one popover is attached to each visible tab link.
    /// </summary>
    private IEnumerable<DriverStep> GetDriverSteps() => _tabs.Select(x => new DriverStep
    {
        element = $"#tab-{x.Id}",
        popover = new DriverPopover { title = x.DriverTitle, description = x.DriverDescription }
    });

    /// <summary>
    /// Returns false if the gateway is off or the print server does not list "mfpMyCode". Otherwise
    /// it returns true when either the Secure Print or the Secure Scan licence is present.
    /// </summary>
    private async Task<bool> IsMyCodeButtonVisibleAsync()
    {
        var gatewayEnabled = GatewayInteraction.IsGatewayEnabled();
        if (!gatewayEnabled)
        {
            return false;
        }

        var features = await GatewayPrintServerCapabilities.GetSupportedFeaturesAsync(CancellationToken.None);
        if (!features.Contains("mfpMyCode"))
        {
            // The print server is too old to support the MFP code.
            return false;
        }

        var result =
            Model?.IsSecurePrintLicensed == true ||
            Model?.IsSecureScanLicensed == true;

        return result;
    }

    /// <summary>
    /// Stays empty when any gate in RetrieveAppIntegrationsAsync returns early. It is replaced
    /// wholesale when the fetch succeeds.
    /// </summary>
    private List<AppIntegrationUserSettings> _appIntegrationUserSettings = [];
    /// <summary>
    /// Three gates are checked in order, and the integration source is called only when all of them
    /// pass: the user's show preference, the gateway being enabled, and the print server
    /// advertising "appIntegrations".
    /// </summary>
    private async Task RetrieveAppIntegrationsAsync()
    {
        if (!Model.Profile.ShowAppIntegrations)
        {
            // The user has disabled the display of app integrations.
            return;
        }

        if (!GatewayInteraction.IsGatewayEnabled())
        {
            return;
        }

        var features = await GatewayPrintServerCapabilities.GetSupportedFeaturesAsync(CancellationToken.None);
        if (!features.Contains("appIntegrations"))
        {
            // This PS doesn't support app integrations.
            return;
        }

        _appIntegrationUserSettings = (await AppIntegrationsSource.GetAppIntegrationUserSettingsAsync(CancellationToken.None))?.ToList();
    }

    /// <summary>
    /// Passed to EventCallback.Factory.Create as a void method, so the caller does not await it.
    /// Only the print, delegates, scan and address book panes are told about the new language.
    /// </summary>
    private async void LanguageChangedAsync()
    {
        // Refresh the caption on the Language Selection Box
        StateHasChanged();

        // Re-display the new culture versions of the messages
        _print?.LanguageChanged();
        _delegates?.LanguageChanged();
        _scan?.LanguageChanged();
        _addressBook?.LanguageChanged();

        await UpdateDriverStepsAsync();
    }

    /// <summary>
    /// Saving to session data lets a later visit reopen the same tab through LoadActiveTab. Because
    /// the handler runs through an EventCallback, the component re-renders afterwards and the
    /// active classes move to the new tab.
    /// </summary>
    private async void ProfileTabClickedAsync(string tabId)
    {
        ActiveTab = tabId;
        SessionData.Save(SaveKey, ActiveTab);

        await UpdateDriverStepsAsync();
    }

    /// <summary>
    /// Most panes supply their popover steps through static methods, so those work even before the
    /// pane has rendered. My Code and PPM Broker need the captured instance, and steps stays null
    /// if that instance has not been captured yet.
    /// </summary>
    private async Task UpdateDriverStepsAsync()
    {
        List<DriverStep> steps = null;

        switch (ActiveTab)
        {
            case TabId.General:
                steps = ProfileGeneral.GetDriverSteps(L);
                break;
            case TabId.SecurePrint:
                steps = ProfilePrint.GetDriverSteps(L);
                break;
            case TabId.Delegates:
                steps = ProfileDelegates.GetDriverSteps(L);
                break;
            case TabId.SecureScan:
                steps = ProfileScan.GetDriverSteps(L);
                break;
            case TabId.AddressBook:
                steps = ProfileAddressBook.GetDriverSteps(L);
                break;
            case TabId.MfpCode:
                steps = _mfpCode?.GetDriverSteps(L);
                break;
            case TabId.PpmBroker:
                steps = _broker?.GetDriverSteps(L);
                break;
            case TabId.ManualDeployments:
                // Manual Deployments has no steps of its own, so it and any unknown tab id get an
                // empty list.
                steps = [];
                break;
            case TabId.AppIntegrations:
                steps = ProfileAppIntegrations.GetDriverSteps(L);
                break;
            default:
                steps = [];
                break;
        }

        await DriverHelper.UpdateDriverStepsAsync(JSRuntime, steps);
    }
}
