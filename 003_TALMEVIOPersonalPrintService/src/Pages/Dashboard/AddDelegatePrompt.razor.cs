/*
 * Renders a modal dialog in which the signed-in user searches for other users and adds one of them
 * as a print delegate, with an optional expiration. The host calls ResetAsync with the current
 * delegate list and the default expiration preferences before showing the dialog; this copies the
 * defaults into the working Prefs and clears the search bar. Each search-text change goes through
 * the form's field-changed handler, which runs the user search only when validation passes and
 * refills Candidates. Clicking a candidate who is not yet a delegate builds an entry, saves it
 * through the delegate service and hands the saved entry to OnAdd. Choosing Cancel is forwarded
 * through OnCancel.
 */
using System.ComponentModel.DataAnnotations;
using System.Linq.Expressions;
using TALMEVIO.Gateway.API.Models.DirectoryServices;
using TALMEVIO.Gateway.API.Models.Limits;
using TALMEVIO.Gateway.API.Models.UserProfile;
using TALMEVIO.Logging.Structured;
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.Director;
using TALMEVIO.PersonalPrint.Service.Security;
using TALMEVIO.PersonalPrint.Service.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;

namespace TALMEVIO.PersonalPrint.Service.Pages.Dashboard;

public class AddDelegatePrompt : ComponentBase
{
    /// <summary>
    /// Receives the entry returned by the delegate service, not the one built locally, so any
    /// server-side changes reach the host.
    /// </summary>
    [Parameter]
    public EventCallback<UserDelegateEntry> OnAdd { get; set; }

    /// <summary>
    /// Raised only when the dialog's Cancel option is chosen.
    /// </summary>
    [Parameter]
    public EventCallback OnCancel { get; set; }

    [Inject]
    private TimeProvider TimeProvider { get; set; }

    [Inject]
    private ILoginIdProvider LoginIdProvider { get; set; }

    [Inject]
    private IStringLocalizer<Localization> L { get; set; }

    [Inject]
    private IJSRuntime JSRuntime { get; set; }

    [Inject]
    private ILogger<AddDelegatePrompt> Logger { get; set; }

    [Inject]
    private IUserService UserService { get; set; }

    [Inject]
    private IPullPrintDelegateService DelegateService { get; set; }

    public string DialogId { get; } = "add-delegate-dialog";

    /// <summary>
    /// The only button is Cancel. There is no confirm button: a delegate is added by clicking a row
    /// in the candidate list.
    /// </summary>
    private List<ConfirmationDialogOption> _dialogOptions = new List<ConfirmationDialogOption>
                                                          {
                                                              new ConfirmationDialogOption
                                                              {
                                                                  ButtonType = ConfirmationButtonType.Cancel,
                                                                  ButtonIcon = "bi-x-circle",
                                                                  ButtonColor = ConfirmationButtonColor.Danger
                                                              }
                                                          };

    /// <summary>
    /// Replaced as a whole after each successful search and sorted by display name. The current
    /// user is skipped when the list is rendered and is not removed from the array.
    /// </summary>
    public User[] Candidates { get; set; } = Array.Empty<User>();

    /// <summary>
    /// Marks rows as existing delegates and blocks adding them again, by exact equality between
    /// Identifier and LoginId.
    /// </summary>
    private UserDelegateEntry[] DelegateList { get; set; } = Array.Empty<UserDelegateEntry>();

    /// <summary>
    /// Null until ResetAsync runs. Until then no candidate with a non-null LoginId is treated as
    /// the current user.
    /// </summary>
    private string CurrentUser { get; set; }

    private DelegatesProxy InputProxy { get; set; } = new DelegatesProxy();

    private bool IsLoading { get; set; } = true;

    /// <summary>
    /// Holds the object passed to ResetAsync, which serves only as the source of values copied into
    /// Prefs.
    /// </summary>
    private UserDelegateProfile DefaultPrefs { get; set; } = new UserDelegateProfile();

    /// <summary>
    /// A separate instance edited by the dialog controls, so changing the mode, duration or unit
    /// never alters the caller's DefaultPrefs object.
    /// </summary>
    private UserDelegateProfile Prefs { get; set; } = new UserDelegateProfile();

    /// <summary>
    /// A non-empty value shows the red alert above the search form. A later valid duration clears
    /// it.
    /// </summary>
    private string ExpirationDurationError { get; set; } = string.Empty;

    private SearchBarComponent _delegateSearch;
    private ConfirmationModalDialog _dialog;

    private const string FindDelegateSearchTextSaveKey = "FindDelegate.SearchText";

    private IntegerValueLimits _expirationValueLimits;

    /// <summary>
    /// Sequence numbers are constant per call site so the Blazor diff can match frames between
    /// renders. BodyContent is its own fragment, so its numbers do not clash with the ones here.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<ConfirmationModalDialog>(0);
        builder.AddComponentParameter(1, "DialogId", DialogId);
        builder.AddComponentParameter(2, "DialogTitle", "Add Delegate");
        builder.AddComponentParameter(3, "DialogSize", DialogSize.Large);
        builder.AddComponentParameter(4, "Options", _dialogOptions);
        builder.AddComponentParameter(5, "OnOptionChosenAsync",
                                      EventCallback.Factory.Create<ConfirmationDialogEventArgs>(this, OnOptionChosenInternalAsync));
        // Passed as a delegate so the body is rebuilt from the current state each time the dialog
        // renders.
        builder.AddAttribute(6, "BodyContent", (RenderFragment)BuildBodyContent);
        builder.AddComponentReferenceCapture(121, value => _dialog = (ConfirmationModalDialog)value);
        builder.CloseComponent();
    }

    private void BuildBodyContent(RenderTreeBuilder builder)
    {
        // Chooses which toggle label gets the active class and whether the duration row is
        // rendered at all.
        bool expires = Prefs.ExpirationMode == UserDelegateExpirationMode.Expires;

        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "class", "d-flex flex-row align-items-center pt-1 mb-2");

        builder.OpenElement(9, "div");
        builder.AddAttribute(10, "class", "btn-group btn-group-toggle");
        builder.AddAttribute(11, "data-toggle", "buttons");

        builder.OpenElement(12, "label");
        builder.AddAttribute(13, "class", "btn btn-outline-primary clickable " + (expires ? "" : "active"));
        builder.AddAttribute(14, "title", L["Delegate will not expire."].Value);
        builder.OpenElement(15, "input");
        builder.AddAttribute(16, "type", "radio");
        builder.AddAttribute(17, "name", "add-expiration-mode");
        builder.AddAttribute(18, "id", "add-expiration-mode-does-not-expire");
        builder.AddAttribute(19, "autocomplete", "off");
        builder.AddAttribute(20, "checked", !expires);
        // The callback is created with this component as receiver, so Blazor re-renders it after
        // the handler runs and the duration row appears or disappears.
        builder.AddAttribute(21, "onchange",
                             EventCallback.Factory.Create<ChangeEventArgs>(this, () => SetExpirationMode(UserDelegateExpirationMode.DoesNotExpire)));
        builder.CloseElement();
        builder.AddMarkupContent(22, "\n                    ");
        builder.AddContent(23, L["Do Not Expire"].Value);
        builder.CloseElement();

        builder.AddMarkupContent(24, "\n                ");

        builder.OpenElement(25, "label");
        builder.AddAttribute(26, "class", "btn btn-outline-primary clickable " + (expires ? "active" : ""));
        builder.AddAttribute(27, "title", L["Delegate will expire after the specified interval."].Value);
        builder.OpenElement(28, "input");
        builder.AddAttribute(29, "type", "radio");
        builder.AddAttribute(30, "name", "add-expiration-mode");
        builder.AddAttribute(31, "id", "add-expiration-mode-expire");
        builder.AddAttribute(32, "autocomplete", "off");
        builder.AddAttribute(33, "checked", expires);
        builder.AddAttribute(34, "onchange",
                             EventCallback.Factory.Create<ChangeEventArgs>(this, () => SetExpirationMode(UserDelegateExpirationMode.Expires)));
        builder.CloseElement();
        builder.AddMarkupContent(35, "\n                    ");
        builder.AddContent(36, L["Expire"].Value);
        builder.CloseElement();

        builder.CloseElement();

        // Duration, limits and unit controls exist only in Expires mode, so their values are kept
        // in Prefs but not shown while the mode is DoesNotExpire.
        if (expires)
        {
            builder.OpenElement(37, "div");
            builder.AddAttribute(38, "class", "d-flex flex-row align-items-center");
            builder.AddAttribute(39, "id", "add-expires-after-text");

            builder.OpenElement(40, "span");
            builder.AddAttribute(41, "class", "mx-2");
            builder.AddContent(42, L["After"].Value);
            builder.CloseElement();

            builder.AddMarkupContent(43, "\n                    ");

            // Receives the 1–100 limits set in OnInitialized and reports back through two
            // callbacks: accepted values go to ExpirationDurationChanged and error text goes to
            // ExpirationDurationErrorChanged.
            builder.OpenComponent<LimitedIntegerInput>(44);
            builder.AddComponentParameter(45, "Value", Prefs.ExpirationDuration);
            builder.AddComponentParameter(46, "Limits", _expirationValueLimits);
            builder.AddComponentParameter(47, "ValueChanged", EventCallback.Factory.Create<int>(this, ExpirationDurationChanged));
            builder.AddComponentParameter(48, "ErrorChanged", EventCallback.Factory.Create<string>(this, ExpirationDurationErrorChanged));
            builder.CloseComponent();

            builder.AddMarkupContent(49, "\n                    ");

            // The option values Day, Week and Month must match the enum member names, because
            // ExpirationDurationTypeChanged parses them with Enum.TryParse.
            builder.OpenElement(50, "select");
            builder.AddAttribute(51, "id", "add-expiration-duration-type");
            builder.AddAttribute(52, "class", "form-control ml-2");
            builder.AddAttribute(53, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, ExpirationDurationTypeChanged));

            builder.OpenComponent<SelectOption>(54);
            builder.AddComponentParameter(55, "Value", "Day");
            builder.AddComponentParameter(56, "Text", L["days"].Value);
            // Each option compares its own Value with this string to decide whether it is
            // selected.
            builder.AddComponentParameter(57, "SelectedValue", Prefs.ExpirationDurationType.ToString());
            builder.CloseComponent();

            builder.AddMarkupContent(58, "\n                        ");

            builder.OpenComponent<SelectOption>(59);
            builder.AddComponentParameter(60, "Value", "Week");
            builder.AddComponentParameter(61, "Text", L["weeks"].Value);
            builder.AddComponentParameter(62, "SelectedValue", Prefs.ExpirationDurationType.ToString());
            builder.CloseComponent();

            builder.AddMarkupContent(63, "\n                        ");

            builder.OpenComponent<SelectOption>(64);
            builder.AddComponentParameter(65, "Value", "Month");
            builder.AddComponentParameter(66, "Text", L["months"].Value);
            builder.AddComponentParameter(67, "SelectedValue", Prefs.ExpirationDurationType.ToString());
            builder.CloseComponent();

            builder.CloseElement();
            builder.CloseElement();
        }

        builder.CloseElement();

        if (!string.IsNullOrEmpty(ExpirationDurationError))
        {
            builder.OpenElement(68, "div");
            builder.AddAttribute(69, "class", "d-flex flex-row alert alert-danger m-3");
            builder.AddAttribute(70, "role", "alert");
            builder.AddContent(71, ExpirationDurationError);
            builder.CloseElement();
        }

        // Binds the search text to DelegatesProxy so that its StringLength rule is checked before
        // any search runs.
        builder.OpenComponent<EditForm>(72);
        builder.AddComponentParameter(73, "Model", InputProxy);
        builder.AddAttribute(74, "ChildContent",
                             (RenderFragment<EditContext>)(context => formBuilder => BuildSearchForm(formBuilder)));
        builder.CloseComponent();

        builder.AddMarkupContent(95, "\n        ");

        builder.OpenElement(96, "div");
        builder.AddAttribute(97, "class", "d-flex h-100 flex-grow-1 overflow-auto pr-2");
        builder.OpenElement(98, "div");
        builder.AddAttribute(99, "class", "list-group w-100");

        foreach (User candidate in Candidates)
        {
            // Current-culture, case-insensitive comparison, so a login id that differs from
            // CurrentUser only in letter case is still skipped.
            bool isCurrentUser = string.Compare(candidate.LoginId, CurrentUser, StringComparison.CurrentCultureIgnoreCase) == 0;

            if (isCurrentUser)
                continue;

            bool isDelegate = DelegateList.Count(d => d.Identifier == candidate.LoginId) > 0;

            builder.OpenElement(100, "div");
            // Existing delegates lose the actionable and clickable styling but keep the click
            // handler. OnAddAsync is what actually ignores them.
            builder.AddAttribute(101, "class",
                                 "list-group-item flex-column align-items-start my-1 py-2 feature-item " +
                                 (isDelegate ? "" : "actionable clickable") + " selectable");
            // The lambda captures this iteration's candidate, because C# gives each foreach
            // iteration a fresh variable.
            builder.AddAttribute(102, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnAddAsync(candidate)));

            builder.OpenElement(103, "div");
            builder.AddAttribute(104, "class", "d-flex flex-row w-100 align-items-center");
            builder.AddMarkupContent(105,
                                     "<div class=\"d-flex flex-grow-0 flex-shrink-0 mr-2\"><i class=\"bi bi-person-fill bi-large mr-2 actionable-icon\"></i></div>\n                            ");

            builder.OpenElement(106, "div");
            builder.AddAttribute(107, "class", "flex-grow-1 flex-shrink-1");
            builder.OpenElement(108, "div");
            builder.AddAttribute(109, "class", "user-display-name font-weight-bold");
            builder.AddContent(110, candidate.DisplayName);
            builder.CloseElement();
            builder.AddMarkupContent(111, "\n                                ");
            builder.OpenElement(112, "div");
            builder.AddAttribute(113, "class", "user-email");
            builder.AddContent(114, candidate.Email);
            builder.CloseElement();
            builder.CloseElement();

            builder.AddMarkupContent(115, "\n                            ");

            builder.OpenElement(116, "div");
            builder.AddAttribute(117, "class", "d-flex flex-grow-0 flex-shrink-0 mx-1 align-items-center");
            builder.OpenElement(118, "i");
            // Shows a check for existing delegates and an add icon otherwise, with a matching
            // localized tooltip.
            builder.AddAttribute(119, "class", "action-icon " + (isDelegate ? "check selected" : "add"));
            builder.AddAttribute(120, "title",
                                 isDelegate ? L["User is already your delegate."].Value : L["Add user as delegate."].Value);
            builder.CloseElement();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
        }

        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Rendered as the EditForm's child content, so these components share that form's EditContext.
    /// </summary>
    private void BuildSearchForm(RenderTreeBuilder builder)
    {
        // Adds the StringLength(1024) message for search text that is too long.
        // HandleFieldChangedAsync looks for such messages to decide whether to search.
        builder.OpenComponent<DataAnnotationsValidator>(75);
        builder.CloseComponent();

        builder.AddMarkupContent(76, "\n            ");

        // Passes the sender, the event args and a message store as one tuple, which the lambda
        // unpacks into HandleFieldChangedAsync.
        builder.OpenComponent<FormValidator>(77);
        builder.AddComponentParameter(78, "OnFieldChanged",
                                      EventCallback.Factory.Create<(object, FieldChangedEventArgs, ValidationMessageStore)>(
                                          this, e => HandleFieldChangedAsync(e.Item1, e.Item2, e.Item3)));
        builder.CloseComponent();

        builder.AddMarkupContent(79, "\n            ");

        builder.OpenElement(80, "div");
        builder.AddAttribute(81, "class", "position-relative");

        builder.OpenComponent<SearchBarComponent>(82);
        builder.AddComponentParameter(83, "LocalizedPlaceholder", L["Search by name or email address"].Value);
        builder.AddComponentParameter(84, "IsLoading", IsLoading);
        // Sends the value after a 500 ms timer instead of on every keystroke.
        builder.AddComponentParameter(85, "UseInputWithTimer", true);
        builder.AddComponentParameter(86, "TimerInterval", TimeSpan.FromMilliseconds(500));
        builder.AddComponentParameter(87, "SearchTextSaveKey", FindDelegateSearchTextSaveKey);
        // Value, ValueChanged and ValueExpression form the usual binding set. The expression names
        // the field SearchText, which is the name HandleFieldChangedAsync matches on.
        builder.AddComponentParameter(88, "Value", InputProxy.SearchText);
        builder.AddComponentParameter(89, "ValueChanged",
                                      EventCallback.Factory.Create<string>(this, value => InputProxy.SearchText = value));
        builder.AddComponentParameter(90, "ValueExpression", (Expression<Func<string>>)(() => InputProxy.SearchText));
        builder.AddComponentReferenceCapture(91, value => _delegateSearch = (SearchBarComponent)value);
        builder.CloseComponent();

        builder.AddMarkupContent(92, "\n                ");

        // Shows validation messages for SearchText, including the search-failure message added by
        // HandleFieldChangedAsync.
        builder.OpenComponent<ValidationTooltip<string>>(93);
        builder.AddComponentParameter(94, "For", (Expression<Func<string>>)(() => InputProxy.SearchText));
        builder.CloseComponent();

        builder.CloseElement();
    }

    /// <summary>
    /// Limits the expiration duration to 1–100 with 7 as the default. IsLoading is cleared because
    /// no search is pending yet.
    /// </summary>
    protected override void OnInitialized()
    {
        _expirationValueLimits = new IntegerValueLimits
        {
            IsEditable = true,
            MinValue   = 1,
            MaxValue   = 100,
            DefaultValue = 7
        };

        IsLoading = false;
    }

    /// <summary>
    /// Options other than Cancel are ignored. The non-generic OnCancel receives the event args as a
    /// plain object.
    /// </summary>
    private async Task OnOptionChosenInternalAsync(ConfirmationDialogEventArgs e)
    {
        if (e.Option == ConfirmationButtonType.Cancel)
        {
            await OnCancel.InvokeAsync(e);
        }
    }

    /// <summary>
    /// Prepares the dialog for another use. The login id is fetched first, then the search bar is
    /// cleared, and the new delegate list and default preferences are applied. Candidates from the
    /// previous search are not cleared here.
    /// </summary>
    public async Task ResetAsync(UserDelegateEntry[] delegateList, UserDelegateProfile prefs)
    {
        CurrentUser = await LoginIdProvider.GetLoginIdAsync(ActionRequiringRemoteAuth.DashboardAccess);

        // Null before the first render, because the reference is captured during rendering.
        if (_delegateSearch is not null)
            await _delegateSearch.ResetAsync();

        DelegateList = delegateList;
        DefaultPrefs = prefs;

        // Copies the three fields one by one, so Prefs stays its own instance and edits never
        // reach the caller's object.
        Prefs.ExpirationMode = DefaultPrefs.ExpirationMode;
        Prefs.ExpirationDuration = DefaultPrefs.ExpirationDuration;
        Prefs.ExpirationDurationType = DefaultPrefs.ExpirationDurationType;
    }

    /// <summary>
    /// Runs from the form validator's callback. It searches only when the changed field is
    /// SearchText and that field has no validation messages. A failed search adds a message to the
    /// store, and StateHasChanged then shows it.
    /// </summary>
    private async void HandleFieldChangedAsync(object sender, FieldChangedEventArgs args,
                                               ValidationMessageStore messageStore)
    {
        EditContext context = (EditContext)sender;

        // For example, a 1025-character query breaks StringLength(1024), gets a message, and no
        // search is made.
        bool shouldSearch = args.FieldIdentifier.FieldName.Equals(nameof(InputProxy.SearchText)) &&
                            !context.GetValidationMessages(args.FieldIdentifier).Any();

        // The message is added only when the search ran and returned false, not when it was
        // skipped.
        if (shouldSearch && !await PerformSearchAsync(InputProxy.SearchText))
        {
            messageStore.Add(() => InputProxy.SearchText, L["Search failed. Please verify your query and try again."]);
        }
        
        StateHasChanged();
    }

    /// <summary>
    /// Returns true after replacing and sorting Candidates. Any exception is logged and returns
    /// false, and the previous Candidates stay in place.
    /// </summary>
    private async Task<bool> PerformSearchAsync(string currentSearch)
    {
        Logger.WithProperty("search", currentSearch)
              .LogDebug("AddDelegate performing search");

        // Shown in the search bar's loading state while the request is in progress.
        IsLoading = true;

        try
        {
            Candidates = (await UserService.SearchUsersAsync(currentSearch)).ToArray();

            // Results are sorted by display name using the current culture. A null DisplayName
            // sorts before any other name.
            Array.Sort(Candidates, (x, y) => string.Compare(x.DisplayName, y.DisplayName));

            Logger.WithProperty("candidateCount", Candidates.Length)
                  .LogDebug("AddDelegate received results from search");

            // Renders the new results while IsLoading is still true. The caller's later
            // StateHasChanged renders again after the finally block has cleared it.
            StateHasChanged();

            return true;
        }
        catch (Exception e)
        {
            Logger.LogError(e, "AddDelegate search failed");

            return false;
        }
        finally
        {
            // Runs on both success and failure, so the loading state never stays on.
            IsLoading = false;
        }
    }

    private async Task OnAddAsync(User user)
    {
        // The same identifier check the list uses for styling, so clicking an existing delegate
        // does nothing.
        bool isAlreadyDelegate = DelegateList.Count(d => d.Identifier == user.LoginId) > 0;

        if (isAlreadyDelegate)
            return;

        // Expiration stays null, meaning no expiry, unless the mode is Expires.
        UserDelegateEntry entry = new UserDelegateEntry
        {
            Identifier = user.LoginId,
            Email      = user.Email,
            DisplayName = user.DisplayName,
            Expiration  = null
        };

        if (Prefs.ExpirationMode == UserDelegateExpirationMode.Expires)
        {
            // The base time is one minute after the current UTC time, with the duration added on
            // top of that.
            DateTime expiration = TimeProvider.GetUtcNow()
                                              .UtcDateTime
                                              .AddMinutes(1);

            // For example, 2 weeks adds 14 days, and 1 month uses AddMonths, which moves the 31st
            // to the last day of a shorter month. Any other enum value throws before the service
            // is called.
            expiration = Prefs.ExpirationDurationType switch
                         {
                             UserDelegateExpirationDurationType.Day   => expiration.AddDays(Prefs.ExpirationDuration),
                             UserDelegateExpirationDurationType.Week  => expiration.AddDays(Prefs.ExpirationDuration * 7),
                             UserDelegateExpirationDurationType.Month => expiration.AddMonths(Prefs.ExpirationDuration),
                             _                                        => throw new ArgumentOutOfRangeException()
                         };


            entry.Expiration = expiration;
        }

        // Errors from the service call or from the host's OnAdd handler are shown in a JavaScript
        // error dialog, and the component state is left unchanged.
        try
        {
            entry = await DelegateService.AddDelegateAsync(entry);

            await OnAdd.InvokeAsync(entry);
        }
        catch (Exception e)
        {
            await JSRuntime.DisplayErrorAsync("Delegate Error", "Failed to add delegate to the server.", e);
        }
    }

    /// <summary>
    /// A value that does not parse as a duration type is ignored, and the previous unit stays
    /// selected.
    /// </summary>
    private void ExpirationDurationTypeChanged(ChangeEventArgs e)
    {
        if (Enum.TryParse(e.Value?.ToString(), out UserDelegateExpirationDurationType durationType))
        {
            Prefs.ExpirationDurationType = durationType;
        }
    }

    /// <summary>
    /// Called only with a value the input has accepted, so any earlier error message is cleared.
    /// </summary>
    private void ExpirationDurationChanged(int duration)
    {
        Prefs.ExpirationDuration = duration;
        ExpirationDurationError = string.Empty;

        StateHasChanged();
    }

    /// <summary>
    /// Stores the error reported by the duration input so the alert shows it on the next render.
    /// </summary>
    private void ExpirationDurationErrorChanged(string error)
    {
        Logger.LogDebug($"Expiration duration validation error: {error}");

        ExpirationDurationError = error;

        StateHasChanged();
    }

    /// <summary>
    /// No explicit StateHasChanged is needed: the radio callback targets this component, and Blazor
    /// re-renders it after the handler.
    /// </summary>
    private void SetExpirationMode(UserDelegateExpirationMode mode)
    {
        Prefs.ExpirationMode = mode;
    }

    /// <summary>
    /// Form model that exists only so the search text can carry a data-annotation rule.
    /// </summary>
    private class DelegatesProxy
    {
        /// <summary>
        /// Search text longer than 1024 characters fails validation and is never searched.
        /// </summary>
        [StringLength(1024)]
        public string SearchText { get; set; }
    }
}
