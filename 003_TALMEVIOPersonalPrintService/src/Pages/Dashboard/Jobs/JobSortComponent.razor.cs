/*
 * Shows a select list of job sort methods and reports the user's choice to the parent through
 * OnJobSortMethodChanged. On initialization it builds the option texts through the localizer and
 * restores the last choice from session data under JobSortMethodSaveKey, falling back to
 * PrintTimeNewest. A change is parsed back to the enum. Only a value that differs from the last
 * one signaled is saved to the session and raised, so re-selecting the current option does
 * nothing. The static LoadStatus lets other code read the same saved value without an instance.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using TALMEVIO.PersonalPrint.Service.Extensions;
using TALMEVIO.PersonalPrint.Service.Shared;


namespace TALMEVIO.PersonalPrint.Service.Pages.Dashboard.Jobs;

public class JobSortComponent : ComponentBase
{
    [Inject]
    IStringLocalizer<Localization> L { get; set; } = default!;

    public string SelectedSortMethod { get; private set; } = JobSortMethod.PrintTimeNewest.ToString();

    private Dictionary<JobSortMethod, string> _jobSortMethodDisplay;
    private JobSortMethod _lastSignaledJobSortMethod;

    [Parameter]
    public EventCallback<JobSortMethod> OnJobSortMethodChanged { get; set; }

    public const string JobSortMethodSaveKey = "Jobs.SortMethod";
    /// <summary>
    /// DoNotRemoveValue keeps the saved entry, so repeated loads from this component and from other
    /// callers keep seeing it.
    /// </summary>
    public static JobSortMethod LoadStatus()
    {
        return SessionData.LoadEnum<JobSortMethod>(JobSortMethodSaveKey, JobSortMethod.PrintTimeNewest, SessionDataLoadOptions.DoNotRemoveValue);
    }

    #region Lifecycle

    protected override void OnInitialized()
    {
        _jobSortMethodDisplay = JobSortMethodDisplayValues.GetDisplayValues(L);
        _lastSignaledJobSortMethod = LoadStatus();
        SelectedSortMethod = _lastSignaledJobSortMethod.ToString();

        base.OnInitialized();
    }

    #endregion

    #region Rendering

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "id", "job-sort");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "d-flex flex-row feature-header");
        builder.OpenElement(4, "h1");
        builder.AddContent(5, L["Job Sorting"].Value);
        builder.CloseElement();
        builder.CloseElement();

        builder.AddMarkupContent(6, "\n    ");

        builder.OpenElement(7, "div");
        builder.AddAttribute(8, "class", "feature-section");
        builder.OpenElement(9, "div");
        builder.AddAttribute(10, "class", "d-flex flex-row px-2 py-1 align-items-center");
        builder.AddAttribute(11, "title", L["Sort by"].Value + ":");
        builder.OpenElement(12, "select");
        builder.AddAttribute(13, "class", "form-control w-100 clickable");
        builder.AddAttribute(14, "onchange", EventCallback.Factory.Create<ChangeEventArgs>(this, OnJobSortingChangedAsync));
        // Options render in the enumeration order of this dictionary. Each uses the enum name as
        // its value and the localized text as its label.
        foreach (var display in _jobSortMethodDisplay)
        {
            builder.OpenComponent<SelectOption>(15);
            builder.AddComponentParameter(16, "Value", display.Key.ToString());
            builder.AddComponentParameter(17, "Text", display.Value);
            builder.AddComponentParameter(18, "SelectedValue", SelectedSortMethod);
            builder.CloseComponent();
        }
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
    }

    #endregion

    private async Task OnJobSortingChangedAsync(ChangeEventArgs e)
    {
        // The option value is the enum name written by the render loop; when parsing reports
        // failure the handler returns without signaling.
        var parsedValue = e.Value.ToString().TryParseWithDefault(JobSortMethod.PrintTimeNewest, out JobSortMethod sortMethod);
        if (parsedValue == false)
        {
            return;
        }
        await this.SignalIfChanged(sortMethod);
    }

    #region Signaling

    private async Task SignalIfChanged(JobSortMethod current)
    {
        if (this._lastSignaledJobSortMethod != current)
        {
            // The field is updated before the await, so a second change arriving during the
            // callback compares against the new value.
            this._lastSignaledJobSortMethod = current;
            SessionData.Save(JobSortMethodSaveKey, current.ToString());
            await OnJobSortMethodChanged.InvokeAsync(current);
        }
    }

    #endregion
}
