/*
 * Lets a user choose delegates for a print job: it loads saved entries that have not expired,
 * searches users by name, and adds or removes entries before handing the result back through the
 * callbacks. Each keystroke restarts a 250 ms timer, so a search runs only after typing pauses and
 * only when the text differs from the last query. The timer thread applies results through
 * InvokeAsync. Losing focus starts a one-shot 100 ms timer that hides the result list. Edits stay
 * in the local Delegates array until SubmitAsync copies them onto Job, or clears Job's list when
 * delegates are switched off.
 */
using TALMEVIO.Gateway.API.Models.DirectoryServices;
using TALMEVIO.Gateway.API.Models.UserProfile;
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.Director;
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.Print;
using TALMEVIO.PersonalPrint.Service.Areas.User.Services.UI;
using TALMEVIO.PersonalPrint.Service.Models.Print;
using TALMEVIO.PersonalPrint.Service.Shared;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.Extensions.Logging;
using Microsoft.JSInterop;
using System.Timers;

namespace TALMEVIO.PersonalPrint.Service.Pages.JobPrompt;

public partial class JobDelegates : ComponentBase, IDisposable
{
    private const int DelegateCountMax = 5;

    [Inject] private TimeProvider TimeProvider { get; set; }
    [Inject] IStringLocalizer<Localization> L { get; set; }
    [Inject] private ILogger<Index> Logger { get; set; }
    [Inject] private IJSRuntime JSRuntime { get; set; }
    [Inject] private IUIWaitNotifier UIWaitNotifier { get; set; }
    [Inject] private IUserService UserService { get; set; }
    [Inject] private IPullPrintDelegateService DelegateService { get; set; }
    [Inject] private IJobCache JobCache { get; set; }
    [Parameter] public ManagedJob Job { get; set; }

    private bool EnableDelegates { get; set; } = true;
    private bool IsSearching { get; set; }
    private bool IsSearchLoading { get; set; }
    private UserDelegateEntry[] Delegates { get; set; } = Array.Empty<UserDelegateEntry>();
    private User[] Candidates { get; set; } = Array.Empty<User>();
    private string CurrentSearch { get; set; } = string.Empty;
    private string LastSearch { get; set; } = string.Empty;
    private System.Timers.Timer _searchTimer;
    private System.Timers.Timer _searchEndingTimer;

    [Parameter] public EventCallback OnSubmit { get; set; }
    [Parameter] public EventCallback OnCancel { get; set; }

    protected override async Task OnInitializedAsync()
    {
        _searchTimer = new System.Timers.Timer(250);
        _searchTimer.AutoReset = true;
        _searchTimer.Elapsed += OnSearchTimer;

        _searchEndingTimer = new System.Timers.Timer(100);
        _searchEndingTimer.AutoReset = false;
        _searchEndingTimer.Elapsed += OnSearchEndingTimer;

        try
        {
            var now = TimeProvider.GetLocalNow();
            await JSRuntime.DisplayLoadingAsync();
            // An entry is kept when it has no expiration or expires strictly after the time read
            // before loading, so one expiring exactly at that moment is dropped. The finally block
            // closes the loading display even if this call throws.
            Delegates = (await DelegateService.GetDelegatesAsync()).Where(d => !d.Expiration.HasValue || d.Expiration.Value > now).ToArray();
        }
        finally
        {
            await JSRuntime.CloseLoadingAsync();
        }
    }

    private void DeleteDelegate(UserDelegateEntry d)
    {
        // Builds a new array without the entries that compare equal to d; the removal affects only
        // this local list until submit.
        Delegates = Delegates.Where(d1 => d1 != d).ToArray();
    }

    private void SearchFocusOut()
    {
        _searchEndingTimer.Start();
    }

    private void SearchTextChanged(ChangeEventArgs e)
    {
        CurrentSearch = e.Value.ToString();

        // Stopping before starting resets the countdown, so each keystroke pushes the search back
        // by the full 250 ms.
        _searchTimer.Stop();
        _searchTimer.Start();
    }

    private void OnSearchTimer(object? source, ElapsedEventArgs e)
    {
        // Stopping here makes the auto-resetting timer fire once per pause in typing.
        _searchTimer.Stop();
        // Skips the query when the text is unchanged, for example when a letter is typed and
        // deleted within one pause.
        if (CurrentSearch == LastSearch) return;
        LastSearch = CurrentSearch;

        InvokeAsync(async () =>
        {
            try
            {
                IsSearchLoading = true;
                StateHasChanged();
                // CurrentSearch is read again inside the callback, so text typed after the timer
                // fired is what gets searched.
                Candidates = (await UserService.SearchUsersAsync(CurrentSearch)).ToArray();
                // Ordinal order puts uppercase before lowercase, so "Zoe" sorts ahead of "adam".
                Array.Sort(Candidates, (x, y) => string.Compare(x.DisplayName, y.DisplayName, StringComparison.Ordinal));
                // The result list opens only when at least one user matched.
                IsSearching = Candidates.Length > 0;

            }
            catch (Exception ex)
            {
                await JSRuntime.DisplayErrorAsync(L["Print Job Delegate"], L["Failed to retrieve possible job delegates"], ex);
            }
            finally
            {
                IsSearchLoading = false;
                StateHasChanged();
            }
        });
    }

    private void OnSearchEndingTimer(object? source, ElapsedEventArgs e)
    {
        InvokeAsync(() =>
        {
            IsSearching = false;
            StateHasChanged();
        });
    }
    private void AddDelegate(User candidate)
    {
        // A candidate whose LoginId already appears as an Identifier is ignored, so the list never
        // holds the same login twice.
        if (Delegates.Any(d => d.Identifier == candidate.LoginId)) return;

        var newDelegates = new List<UserDelegateEntry>(Delegates)
        {
            new UserDelegateEntry()
            {
                Identifier  = candidate.LoginId,
                Email       = candidate.Email,
                DisplayName = candidate.DisplayName
            }
        };

        Delegates = newDelegates.ToArray();
        // Resets the text, the remembered query and the candidates, so typing the same text again
        // triggers a fresh search.
        ClearSearch();
    }

    private void ClearSearch()
    {
        IsSearching = false;
        LastSearch = CurrentSearch = string.Empty;
        Candidates = Array.Empty<User>();
    }

    private async Task SubmitAsync()
    {
        if (Job != null)
        {
            if (EnableDelegates)
            {
                // Spreads the local entries into a new collection assigned to the job; the entry
                // objects themselves are shared.
                Job.Delegates = [.. Delegates];
            }
            else
            {
                // When delegates are disabled, the job's existing list is emptied rather than
                // replaced.
                Job.Delegates.Clear();
            }
        }

        await OnSubmit.InvokeAsync();
    }

    private async Task CancelAsync()
    {
        await OnCancel.InvokeAsync();
    }

    public void Dispose()
    {
        // Detaches the handlers and releases the timers; a tick already in flight can still run after disposal.
        _searchTimer.Elapsed -= OnSearchTimer;
        _searchEndingTimer.Elapsed -= OnSearchEndingTimer;
        _searchTimer.Dispose();
        _searchEndingTimer.Dispose();
    }
}
