/*
 * Renders a user's Secure Print preferences from the supplied profile and saves each edit to the
 * server. The preferences cover the immediate-release toggle, an optional job-count limit, queue
 * time and retain time, and each section appears only when its limits mark it visible or editable.
 * On initialization the stored values are clamped into their limits, and the pull-service source
 * is asked whether Direct Secure Release wording belongs in a tooltip. Edits write into the shared
 * Prefs object; SaveAsync then sends it to the preferences service and swaps in the returned copy.
 * Child LimitedIntegerInput components report values and validation errors through callbacks. A
 * static method builds guided-tour steps keyed to element ids rendered here.
 */
using TALMEVIO.Gateway.API.Models.Limits;
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.Director;
using TALMEVIO.PersonalPrint.Service.Models.User;
using TALMEVIO.PersonalPrint.Service.Services.VPSX;
using TALMEVIO.PersonalPrint.Service.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;

namespace TALMEVIO.PersonalPrint.Service.Pages.Dashboard;

/// <summary>
/// A Blazor component that builds its markup by hand in BuildRenderTree, not from a Razor template,
/// and takes the whole user profile as a parameter.
/// </summary>
public class ProfilePrint : ComponentBase
{
    [Parameter]
    public UserProfileData? Profile { get; set; }

    /// <summary>
    /// Read afresh on every access, so once SaveAsync assigns the server's result to
    /// Profile.Profile.Print, every later read sees that new object. Yields null when Profile is
    /// null.
    /// </summary>
    private Gateway.API.Models.UserProfile.UserPrintProfile? Prefs { get => Profile?.Profile.Print; }

    /// <summary>
    /// Gates every preference section in BuildRenderTree; when false, only the heading and an empty
    /// section container render.
    /// </summary>
    private bool IsInitialized
    {
        get => Prefs != null;
    }

    [Inject]
    private IPullSvcInfoSource PullSvcInfoSource { get; set; }

    /// <summary>
    /// Starts true and is overwritten only after the await in OnInitializedAsync, so a render
    /// before that call completes includes the Direct Secure Release sentence in the retain-time
    /// tooltip.
    /// </summary>
    private bool IsPullServiceEnabled = true;

    [Inject]
    private IStringLocalizer<Localization> L { get; set; }

    [Inject]
    private ILogger<ProfilePrint> Logger { get; set; }

    [Inject]
    private IJSRuntime JSRuntime { get; set; }

    [Inject]
    private IPreferencesService PreferencesService { get; set; }

    /// <summary>
    /// Sequence numbers are fixed per source position, which Blazor's diffing expects; the loop
    /// body reuses 25 to 36 for every mode, and each conditional block keeps its own range so that
    /// toggling a section does not shift the numbers of the others.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "id", "profile-section-secure-print");
        builder.AddAttribute(2, "class", "d-flex flex-column h-100");

        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "d-flex flex-row feature-header");
        builder.OpenElement(5, "h1");
        builder.AddContent(6, L["Secure Print Preferences"].Value);
        builder.CloseElement();
        builder.CloseElement();
        // Literal whitespace between elements, emitted as markup so the spacing between inline
        // elements in the output stays the same.
        builder.AddMarkupContent(7, "\n    ");

        builder.OpenElement(8, "div");
        builder.AddAttribute(9, "class", "d-flex flex-column feature-section");

        if (IsInitialized)
        {
            var autoReleaseLimits = Prefs.AutoReleaseJobsOnAuthLimits;
            // A section that is editable but not marked visible still renders; visible but not
            // editable renders read-only.
            if (autoReleaseLimits.IsVisible || autoReleaseLimits.IsEditable)
            {
                builder.OpenElement(10, "div");
                builder.AddAttribute(11, "id", "profile-print-auto-release");

                builder.OpenElement(12, "div");
                builder.AddAttribute(13, "class", "d-flex flex-row");
                builder.OpenElement(14, "label");
                builder.AddAttribute(15, "class", "font-weight-bold");
                builder.AddAttribute(16, "for", "auto-release-all");
                builder.AddContent(17, L["Immediately release all print jobs upon selection of Secure Print app at device?"].Value);
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(18, "\n                    ");

                builder.OpenElement(19, "div");
                builder.AddAttribute(20, "class", "d-flex flex-row mb-3");
                builder.OpenElement(21, "div");
                builder.AddAttribute(22, "class", "btn-group btn-group-toggle");
                builder.AddAttribute(23, "data-toggle", "buttons");
                builder.AddAttribute(24, "id", "immediately-release-buttons-div");

                // Modes holds Yes then No, so exactly one button matches the current bool. For
                // example, with AutoReleaseJobsOnAuth true, Yes gets class "btn
                // btn-outline-primary active" and No gets "btn btn-outline-secondary " with an
                // empty suffix.
                foreach (var mode in Modes)
                {
                    bool isActive = mode.Value == Prefs.AutoReleaseJobsOnAuth;
                    // The lowercased text feeds the value and id attributes, giving ids such as
                    // "auto-release-all-yes"; the original Text is also used as the localization
                    // key for the button caption.
                    string modeValue = mode.Text.ToLowerInvariant();

                    builder.OpenElement(25, "label");
                    builder.AddAttribute(26, "class", $"btn {mode.BtnClass} {(isActive ? "active" : "")}");
                    builder.OpenElement(27, "input");
                    builder.AddAttribute(28, "type", "radio");
                    builder.AddAttribute(29, "value", modeValue);
                    builder.AddAttribute(30, "id", "auto-release-all-" + modeValue);
                    builder.AddAttribute(31, "name", "auto-release-all");
                    builder.AddAttribute(32, "checked", isActive);
                    // Read-only users still see which option is active, but the radios cannot fire
                    // a change.
                    builder.AddAttribute(33, "disabled", !autoReleaseLimits.IsEditable);
                    // The lambda captures the current loop variable, which C# creates fresh for
                    // each foreach iteration, so each radio saves its own mode's Value; the change
                    // event's payload is ignored.
                    builder.AddAttribute(34, "onchange",
                        EventCallback.Factory.Create<ChangeEventArgs>(this, () => SetAutoReleaseModeAsync(mode.Value)));
                    builder.CloseElement();
                    builder.AddMarkupContent(35, "\n                                        ");
                    builder.AddContent(36, L[mode.Text].Value);
                    builder.CloseElement();
                }

                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();

                // The limit row depends on the current stored setting, so switching to No hides it
                // on the next render after SetAutoReleaseModeAsync runs.
                if (Prefs.AutoReleaseJobsOnAuth)
                {
                    var maxLimits = Prefs.AutoReleaseMaxLimits;
                    if (maxLimits.IsVisible || maxLimits.IsEditable)
                    {
                        builder.OpenElement(37, "div");
                        builder.AddAttribute(38, "id", "profile-print-auto-release-limits");
                        builder.AddAttribute(39, "class", "d-flex flex-row mb-3");
                        builder.OpenElement(40, "div");
                        builder.AddAttribute(41, "class", "d-flex flex-row align-items-center");
                        builder.AddAttribute(42, "id", "release-limit-less-or-equal-div");
                        builder.OpenElement(43, "label");
                        builder.AddAttribute(44, "class", "mr-2 mb-0");
                        builder.AddContent(45, L["If number of jobs is less than or equal to"].Value);
                        builder.CloseElement();
                        builder.AddMarkupContent(46, "\n                            ");
                        // The child gets the current value and limits and reports back through two
                        // separate callbacks: a new valid number goes to
                        // AutoReleaseMaxJobsChangedAsync, and a validation message goes to
                        // AutoReleaseMaxJobsErrorChanged.
                        builder.OpenComponent<LimitedIntegerInput>(47);
                        builder.AddComponentParameter(48, "Value", Prefs.AutoReleaseMaxJobs);
                        builder.AddComponentParameter(49, "Limits", maxLimits);
                        builder.AddComponentParameter(50, "ValueChanged",
                            EventCallback.Factory.Create<int>(this, new Func<int, Task>(AutoReleaseMaxJobsChangedAsync)));
                        builder.AddComponentParameter(51, "ErrorChanged",
                            EventCallback.Factory.Create<string>(this, new Action<string>(AutoReleaseMaxJobsErrorChanged)));
                        builder.CloseComponent();
                        builder.CloseElement();
                        builder.CloseElement();

                        // This alert sits inside the limit block, so a stored error stays hidden
                        // while auto-release is off or the limit section is not shown, even though
                        // the field keeps its text.
                        if (!string.IsNullOrEmpty(AutoReleaseMaxJobsError))
                        {
                            builder.OpenElement(52, "div");
                            builder.AddAttribute(53, "class", "d-flex flex-row alert alert-danger m-3");
                            builder.AddAttribute(54, "role", "alert");
                            builder.AddContent(55, AutoReleaseMaxJobsError);
                            builder.CloseElement();
                        }
                    }
                }
            }

            var queueLimits = Prefs.QueueTimeLimits;
            if (queueLimits.IsVisible || queueLimits.IsEditable)
            {
                // The muted class is applied to both the heading and the hours label when the
                // value cannot be edited.
                string queueMuted = !queueLimits.IsEditable ? "text-muted" : "";

                builder.OpenElement(56, "div");
                builder.AddAttribute(57, "id", "profile-print-queue-time");

                // The explanatory note appears only in the read-only case.
                if (!queueLimits.IsEditable)
                {
                    builder.OpenElement(58, "div");
                    builder.AddAttribute(59, "class", "d-flex flex-row");
                    builder.OpenElement(60, "label");
                    builder.AddAttribute(61, "class", "annotation");
                    builder.AddAttribute(62, "for", "queue-time");
                    builder.AddContent(63, L["Queue times are controlled by your system administrator and cannot be changed."].Value);
                    builder.CloseElement();
                    builder.CloseElement();
                }

                builder.OpenElement(64, "div");
                builder.AddAttribute(65, "class", "d-flex flex-row");
                builder.OpenElement(66, "label");
                builder.AddAttribute(67, "class", "font-weight-bold " + queueMuted);
                builder.AddAttribute(68, "for", "queue-time");
                builder.AddAttribute(69, "title",
                    L["The number of hours to keep jobs in a Secure Print queue before they are printed."].Value + " " +
                    L["Jobs not printed within this time limit will be automatically deleted."].Value);
                builder.AddContent(70, L["Secure Print Queue Time"].Value);
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(71, "\n                ");

                builder.OpenElement(72, "div");
                builder.AddAttribute(73, "class", "d-flex flex-row mb-3");
                builder.OpenElement(74, "div");
                builder.AddAttribute(75, "id", "queue-time");
                builder.AddAttribute(76, "class", "d-flex flex-row align-items-center");

                // Only the editable variant binds Value and the callbacks, so queue time can be
                // saved only through this branch.
                if (queueLimits.IsEditable)
                {
                    builder.OpenComponent<LimitedIntegerInput>(77);
                    builder.AddComponentParameter(78, "Value", Prefs.QueueTime);
                    builder.AddComponentParameter(79, "Limits", queueLimits);
                    builder.AddComponentParameter(80, "ValueChanged",
                        EventCallback.Factory.Create<int>(this, new Func<int, Task>(QueueTimeChangedAsync)));
                    builder.AddComponentParameter(81, "ErrorChanged",
                        EventCallback.Factory.Create<string>(this, new Action<string>(QueueTimeErrorChanged)));
                    builder.CloseComponent();
                }
                else
                {
                    // The read-only variant passes Limits with HideValue true and no Value or
                    // callbacks, so the user's stored queue time is not shown or changed here.
                    builder.OpenComponent<LimitedIntegerInput>(82);
                    builder.AddComponentParameter(83, "Limits", queueLimits);
                    builder.AddComponentParameter(84, "HideValue", true);
                    builder.CloseComponent();
                }

                builder.OpenElement(85, "label");
                builder.AddAttribute(86, "class", "mx-2 " + queueMuted);
                builder.AddContent(87, L["hours"].Value);
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();

                // QueueTimeError is set by QueueTimeErrorChanged and cleared when a new value is
                // accepted; an empty string means no alert.
                if (!string.IsNullOrEmpty(QueueTimeError))
                {
                    builder.OpenElement(88, "div");
                    builder.AddAttribute(89, "class", "d-flex flex-row alert alert-danger m-3");
                    builder.AddAttribute(90, "role", "alert");
                    builder.AddContent(91, QueueTimeError);
                    builder.CloseElement();
                }

                builder.CloseElement();
            }

            // Same layout and editable/read-only split as the queue-time section, keyed to the
            // "retain-time" ids.
            var retainLimits = Prefs.RetainTimeLimits;
            if (retainLimits.IsVisible || retainLimits.IsEditable)
            {
                string retainMuted = !retainLimits.IsEditable ? "text-muted" : "";

                builder.OpenElement(92, "div");
                builder.AddAttribute(93, "id", "profile-print-retain-time");

                if (!retainLimits.IsEditable)
                {
                    builder.OpenElement(94, "div");
                    builder.AddAttribute(95, "class", "d-flex flex-row");
                    builder.OpenElement(96, "label");
                    builder.AddAttribute(97, "class", "annotation");
                    builder.AddAttribute(98, "for", "retain-time");
                    builder.AddContent(99, L["Retain times are controlled by your system administrator and cannot be changed."].Value);
                    builder.CloseElement();
                    builder.CloseElement();
                }

                builder.OpenElement(100, "div");
                builder.AddAttribute(101, "class", "d-flex flex-row");
                builder.OpenElement(102, "label");
                builder.AddAttribute(103, "class", "font-weight-bold " + retainMuted);
                builder.AddAttribute(104, "for", "retain-time");
                builder.AddAttribute(105, "title",
                    L["The number of hours to keep jobs in the Secure Print retained queue after they are printed."].Value + " " +
                    (IsPullServiceEnabled ? L["This will not apply to printers with Direct Secure Release enabled."].Value : ""));
                builder.AddContent(106, L["Secure Print Retain Time"].Value);
                builder.CloseElement();
                builder.CloseElement();
                builder.AddMarkupContent(107, "\n                ");

                builder.OpenElement(108, "div");
                builder.AddAttribute(109, "class", "d-flex flex-row");
                builder.OpenElement(110, "div");
                builder.AddAttribute(111, "id", "retain-time");
                builder.AddAttribute(112, "class", "d-flex flex-row align-items-center");

                if (retainLimits.IsEditable)
                {
                    builder.OpenComponent<LimitedIntegerInput>(113);
                    builder.AddComponentParameter(114, "Value", Prefs.RetainTime);
                    builder.AddComponentParameter(115, "Limits", retainLimits);
                    builder.AddComponentParameter(116, "ValueChanged",
                        EventCallback.Factory.Create<int>(this, new Func<int, Task>(RetainTimeChangedAsync)));
                    builder.AddComponentParameter(117, "ErrorChanged",
                        EventCallback.Factory.Create<string>(this, new Action<string>(RetainTimeErrorChanged)));
                    builder.CloseComponent();
                }
                else
                {
                    builder.OpenComponent<LimitedIntegerInput>(118);
                    builder.AddComponentParameter(119, "Limits", retainLimits);
                    builder.AddComponentParameter(120, "HideValue", true);
                    builder.CloseComponent();
                }

                builder.OpenElement(121, "label");
                builder.AddAttribute(122, "class", "mx-2 " + retainMuted);
                builder.AddContent(123, L["hours"].Value);
                builder.CloseElement();
                builder.CloseElement();
                builder.CloseElement();

                if (!string.IsNullOrEmpty(RetainTimeError))
                {
                    builder.OpenElement(124, "div");
                    builder.AddAttribute(125, "class", "d-flex flex-row alert alert-danger m-3");
                    builder.AddAttribute(126, "role", "alert");
                    builder.AddContent(127, RetainTimeError);
                    builder.CloseElement();
                }

                builder.CloseElement();
            }
        }

        // Closes the feature section and the outer container, which render even when the profile
        // has no print preferences.
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Clamps the three values in place on the shared profile object, so the profile passed in by
    /// the parent is changed as well; for example, a QueueTime of 200 with limits 1 to 168 becomes
    /// 168. These clamped values are not saved here; they reach the server only with the next
    /// SaveAsync.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        if (Prefs != null)
        {
            Prefs.QueueTime = ClampValue(Prefs.QueueTime, Prefs.QueueTimeLimits);
            Prefs.RetainTime = ClampValue(Prefs.RetainTime, Prefs.RetainTimeLimits);
            Prefs.AutoReleaseMaxJobs = ClampValue(Prefs.AutoReleaseMaxJobs, Prefs.AutoReleaseMaxLimits);
        }

        // Runs even when Prefs is null; its result only affects the retain-time tooltip text.
        IsPullServiceEnabled = await PullSvcInfoSource.IsPullServiceEnabledAsync();
    }

    /// <summary>
    /// One option of the immediate-release button group: the bool stored in preferences, the
    /// caption text (also the localization key) and the button style class.
    /// </summary>
    public class AutoReleaseMode
    {
        public bool Value { get; set; }
        public string Text { get; set; }
        public string BtnClass { get; set; }
    }

    /// <summary>
    /// Shared by every instance; array order sets the button order on screen.
    /// </summary>
    static AutoReleaseMode[] Modes =
    [
        new AutoReleaseMode { Value = true, Text = "Yes", BtnClass = "btn-outline-primary" },
        new AutoReleaseMode { Value = false, Text = "No", BtnClass = "btn-outline-secondary" },
    ];

    /// <summary>
    /// The new value is written to Prefs before saving, so if the save fails, the local change
    /// stays in the component.
    /// </summary>
    private async Task SetAutoReleaseModeAsync(bool value)
    {
        Prefs.AutoReleaseJobsOnAuth = value;
        await SaveAsync();
    }

    /// <summary>
    /// Sends the whole Prefs object, not only the field that changed. The loading overlay is shown
    /// first and closed in finally, so it is dismissed on success and on failure alike. Exceptions
    /// are logged and shown to the user but not rethrown, so callers carry on and re-render either
    /// way.
    /// </summary>
    private async Task SaveAsync()
    {
        await JSRuntime.DisplayLoadingAsync();
        try
        {
            Logger.LogDebug("Saving print preferences...");
            var data = Profile.Profile;
            var value = await PreferencesService.SetPrintPreferencesAsync(Prefs);
            // Replacing Print with the server's returned object makes Prefs, and thus the next
            // render, reflect what the server stored.
            data.Print = value;
            Logger.LogDebug("Print preferences saved.");
        }
        catch (Exception ex)
        {
            Logger.LogError(ex, "Failed to save print preferences");
            await JSRuntime.DisplayErrorAsync(
                L["Preferences Error"],
                L["Failed to save preferences to the server."],
                ex
            );
        }
        finally
        {
            await JSRuntime.CloseLoadingAsync();
        }
    }

    /// <summary>
    /// Holds the latest validation message from the max-jobs input; empty means no alert is drawn.
    /// </summary>
    private string AutoReleaseMaxJobsError { get; set; } = string.Empty;

    private async Task AutoReleaseMaxJobsChangedAsync(int maxJobs)
    {
        // A value equal to the stored one causes no server call, so repeated notifications of the
        // same number are ignored.
        if (maxJobs == Prefs.AutoReleaseMaxJobs)
        {
            return;
        }

        Logger.LogDebug($"Auto release max jobs changed: {maxJobs}");
        Prefs.AutoReleaseMaxJobs = maxJobs;
        // An accepted value clears any earlier error. The first StateHasChanged shows the new
        // value and the cleared alert before the save, and the second re-renders with whatever the
        // server returned.
        AutoReleaseMaxJobsError = string.Empty;
        StateHasChanged();

        await SaveAsync();
        StateHasChanged();
    }

    /// <summary>
    /// Only records and shows the message; no save happens on the error path, so the stored value
    /// stays at its last accepted number.
    /// </summary>
    private void AutoReleaseMaxJobsErrorChanged(string error)
    {
        Logger.LogDebug("Auto release max jobs error: " + error);
        AutoReleaseMaxJobsError = error;
        StateHasChanged();
    }

    /// <summary>
    /// Validation message for queue time, with the same empty-means-hidden rule as the max-jobs
    /// error.
    /// </summary>
    private string QueueTimeError { get; set; } = string.Empty;

    /// <summary>
    /// Same flow as AutoReleaseMaxJobsChangedAsync: skip unchanged values, update Prefs, clear the
    /// error, render, save, render again.
    /// </summary>
    private async Task QueueTimeChangedAsync(int queueTime)
    {
        if (queueTime == Prefs.QueueTime)
        {
            return;
        }

        Logger.LogDebug($"Queue time changed: {queueTime}");
        Prefs.QueueTime = queueTime;
        QueueTimeError = string.Empty;
        StateHasChanged();

        await SaveAsync();
        StateHasChanged();
    }

    /// <summary>
    /// Stores the child's message for the queue-time alert without touching Prefs or the server.
    /// </summary>
    private void QueueTimeErrorChanged(string error)
    {
        Logger.LogDebug("Queue time validation error: " + error);
        QueueTimeError = error;
        StateHasChanged();
    }

    /// <summary>
    /// Validation message for retain time, drawn below the retain-time input when non-empty.
    /// </summary>
    private string RetainTimeError { get; set; } = string.Empty;

    /// <summary>
    /// Same skip, update, clear, save and re-render sequence as the other value handlers, applied
    /// to RetainTime.
    /// </summary>
    private async Task RetainTimeChangedAsync(int retainTime)
    {
        if (retainTime == Prefs.RetainTime)
        {
            return;
        }

        Logger.LogDebug($"Retain time changed: {retainTime}");
        Prefs.RetainTime = retainTime;
        RetainTimeError = string.Empty;
        StateHasChanged();

        await SaveAsync();
        StateHasChanged();
    }

    /// <summary>
    /// Stores the retain-time message for display; the value is not saved.
    /// </summary>
    private void RetainTimeErrorChanged(string error)
    {
        Logger.LogDebug("Retain time validation error: " + error);
        RetainTimeError = error;
        StateHasChanged();
    }

    /// <summary>
    /// Math.Clamp returns the value bounded by the limits, for example 0 with limits 1 to 10 gives
    /// 1, and throws ArgumentException if MinValue exceeds MaxValue.
    /// </summary>
    private int ClampValue(int val, IntegerValueLimits limits)
    {
        return Math.Clamp(val, limits.MinValue, limits.MaxValue);
    }

    /// <summary>
    /// Public so that outside code can force a re-render, which reruns every L[...] lookup under
    /// the current culture.
    /// </summary>
    public void LanguageChanged()
    {
        StateHasChanged();
    }

    /// <summary>
    /// Static and given a localizer as an argument, so a tour can be built without a component
    /// instance. Selectors such as "#release-limit-less-or-equal-div" point at elements rendered
    /// only under certain conditions, so a step's target may be absent from the page.
    /// </summary>
    public static List<DriverStep> GetDriverSteps(IStringLocalizer<Localization> L)
    {
        var steps = new List<DriverStep>
        {
            new DriverStep()
            {
                // The two string literals in this step's description are joined at compile time
                // into a single localization key.
                element = "#secure-print-preferences",
                popover = new DriverPopover()
                {
                    title = L["Secure Print Preferences"],
                    description = (L["When you Secure Print, your document is not printed until you release it at the printer. " +
                    "You can either release by manually selecting the desired jobs at the device within the Secure Print app, or automatically release all jobs upon selection of the Secure Print app."])
                }
            },
            new DriverStep()
            {
                element = "#profile-print-auto-release",
                popover = new DriverPopover()
                {
                    title = L["Immediate Release"],
                    description = L["Control if your jobs are released automatically when you select the Secure Print app at the device"]
                }
            },
            new DriverStep()
            {
                element = "#release-limit-less-or-equal-div",
                popover = new DriverPopover()
                {
                    title = L["Release Limit"],
                    description = L["Lets you specify how many jobs is too many for auto-release."]
                }
            },
            new DriverStep()
            {
                element = "#queue-time",
                popover = new DriverPopover()
                {
                    title = L["Queue Time"],
                    description = L["Limit your time in queue here"]
                }
            },
            new DriverStep()
            {
                element = "#retain-time",
                popover = new DriverPopover()
                {
                    title = L["Retain Time"],
                    description = $"{L["Set how long a job will be retained after printing here."]} " +
                    $"{L["This will not apply to printers with Direct Secure Release enabled."]}"
                }
            },
        };

        return steps;
    }
}
