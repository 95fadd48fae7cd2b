/*
 * Renders the dashboard's vertical navigation: links for printers, print jobs and profile, a tour
 * link and a bottom marker item. The "active" highlight is held in the three *Classes properties,
 * and every Selected method sets exactly one of them to "active" and clears the other two. The
 * first choice comes from the current URL in OnInitialized, and link clicks change it directly.
 * After that, NotifierService notifications move it on "TopLevelPage" and re-render the sidebar on
 * "Language". The jobs link is shown only when the print server reports the "jobsFromAllPrinters"
 * capability. The notifier subscription made at initialization is removed in Dispose.
 */
#nullable enable

using System;
using System.Threading.Tasks;
using TALMEVIO.PersonalPrint.Service.Services.Capabilities;
using TALMEVIO.PersonalPrint.Service.Services.UI;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Localization;

namespace TALMEVIO.PersonalPrint.Service.Pages.Dashboard;

public class Sidebar : ComponentBase, IDisposable
{
    /// <summary>
    /// Stays false until the capability check in OnInitializedAsync completes, so the first render
    /// has no jobs link; Blazor renders again once that awaited task finishes.
    /// </summary>
    private bool _showJobsLink;

    /// <summary>
    /// Sequence numbers are fixed to their position in this method, so the jobs item keeps its own
    /// numbers (15 to 25) whether or not it is drawn, and the renderer can diff the list reliably.
    /// </summary>
    protected override void BuildRenderTree(
    global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "class", "sidebar surface-0 flex-shrink-0 overflow-auto");

        __builder.OpenElement(2, "ul");
#pragma warning restore 1998 // async method without await

        //
        // Fix for sidebar highlight
        //
        __builder.AddMarkupContent(3, "<li class=\"sidebar-top\"></li>\n        ");

        //
        // Printers
        //
        __builder.OpenElement(4, "li");
        __builder.AddAttribute(5, "id", "sidebar-printers-button");
        // With PrintersClasses at "active" the class becomes "sidebar-button active"; when it is
        // empty it becomes "sidebar-button " with no highlight.
        __builder.AddAttribute(6, "class", "sidebar-button " + PrintersClasses);

        __builder.OpenElement(7, "a");
        __builder.AddAttribute(8, "class", "sidebar-link");
        __builder.AddAttribute(9, "href", "dashboard/printers");
        // The handler swaps the active classes while the href handles navigation; Blazor
        // re-renders after an event callback, so the highlight updates without an explicit
        // StateHasChanged.
        __builder.AddAttribute(10, "onclick", global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, new Action(PrintersSelected)));

        __builder.AddMarkupContent(11, "<span class=\"bi bi-printer d-block\"></span>");

        __builder.OpenElement(12, "span");
        __builder.AddAttribute(13, "class", "d-block");
        __builder.AddContent(14, ((global::Microsoft.Extensions.Localization.IStringLocalizer)L)["Printers"]);
        __builder.CloseElement();

        __builder.CloseElement();
        __builder.CloseElement();

        //
        // Print Jobs
        //
        if (_showJobsLink)
        {
            __builder.OpenElement(15, "li");
            __builder.AddAttribute(16, "id", "sidebar-print-jobs-button");
            __builder.AddAttribute(17, "class", "sidebar-button " + JobsClasses);

            __builder.OpenElement(18, "a");
            __builder.AddAttribute(19, "class", "sidebar-link");
            __builder.AddAttribute(20, "href", "dashboard/jobs");
            __builder.AddAttribute(21, "onclick", global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, new Action(JobsSelected)));

            __builder.AddMarkupContent(22, "<span class=\"bi bi-file-earmark-text\"></span>");

            __builder.OpenElement(23, "span");
            __builder.AddAttribute(24, "class", "d-block");
            __builder.AddContent(25, ((global::Microsoft.Extensions.Localization.IStringLocalizer)L)["Print Jobs"]);
            __builder.CloseElement();

            __builder.CloseElement();
            __builder.CloseElement();
        }

        //
        // Profile & Settings
        //
        __builder.OpenElement(26, "li");
        __builder.AddAttribute(27, "id", "sidebar-profile-button");
        __builder.AddAttribute(28, "class", "sidebar-button " + ProfileClasses);

        __builder.OpenElement(29, "a");
        __builder.AddAttribute(30, "class", "sidebar-link");
        __builder.AddAttribute(31, "href", "dashboard/profile");
        __builder.AddAttribute(32, "onclick", global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::Microsoft.AspNetCore.Components.Web.MouseEventArgs>(this, new Action(ProfileSelected)));

        __builder.AddMarkupContent(33, "<span class=\"bi bi-gear\"></span>");

        __builder.OpenElement(34, "span");
        __builder.AddAttribute(35, "class", "d-block");
        __builder.AddContent(36, ((global::Microsoft.Extensions.Localization.IStringLocalizer)L)["Profile"]);
        __builder.CloseElement();

        __builder.CloseElement();
        __builder.CloseElement();

        __builder.AddMarkupContent(37, "\n        <li class=\"sidebar-spacer\"></li>\n        ");

        __builder.OpenElement(38, "li");
        __builder.AddAttribute(39, "id", "sidebar-tour-button");
        __builder.AddAttribute(40, "class", "sidebar-button");

        __builder.OpenElement(41, "a");
        // The href does nothing when followed, so clicking leaves the page as it is, and this
        // component attaches no click handler to the link.
        __builder.AddAttribute(42, "href", "javascript:void(0);");
        __builder.AddAttribute(43, "id", "run-tour-header");
        __builder.AddAttribute(44, "title", ((global::Microsoft.Extensions.Localization.IStringLocalizer)L)["Show me what I can do on this page."]);

        __builder.AddMarkupContent(45, "<span class=\"bi bi-question-lg\"></span>");

        __builder.OpenElement(46, "span");
        __builder.AddAttribute(47, "class", "d-block");
        __builder.AddContent(48, ((global::Microsoft.Extensions.Localization.IStringLocalizer)L)["Tour"]);
        __builder.CloseElement();

        __builder.CloseElement();
        __builder.CloseElement();

        __builder.AddMarkupContent(49, "\n        ");

        var cssClasses = "sidebar-bottom mt-3 mb-3 ";
        // GetValue<bool> returns false when the key is absent, so an extra class is appended to
        // the bottom item only when the setting is present and true.
        if (Configuration.GetValue<bool>("IsHPAdvance") is true)
        {
            cssClasses += "hp";
        }

        __builder.OpenElement(50, "li");
        __builder.AddAttribute(51, "id", "sidebar-bottom");
        __builder.AddAttribute(52, "class", cssClasses);
        __builder.CloseElement();
        // Closes the ul, then the outer sidebar div.
        __builder.CloseElement();
        __builder.CloseElement();
#pragma warning restore 1998
    }
    #pragma warning disable 1591
    [Inject]
    private NotifierService NotifierService { get; set; } = default!;

    [Inject]
    private NavigationManager Nav { get; set; } = default!;

    [Inject]
    private IConfiguration Configuration { get; set; } = default!;

    [Inject]
    private IPrintServerCapabilities ServerCapabilities { get; set; } = default!;

    [Inject]
    private IStringLocalizer<Localization> L { get; set; } = default!;

    /// <summary>
    /// The classes to apply to the Printers button in the sidebar.
    /// </summary>
    [Parameter]
    public string PrintersClasses { get; set; } = default!;

    /// <summary>
    /// The classes to apply to the Profile button in the sidebar.
    /// </summary>
    [Parameter]
    public string ProfileClasses { get; set; } = default!;

    /// <summary>
    /// The classes to apply to the Jobs button in the sidebar.
    /// </summary>
    [Parameter]
    public string JobsClasses { get; set; } = default!;

    /// <summary>
    /// A URI ending in "profile" selects the Profile link and any other selects Printers. For
    /// example, ".../dashboard/jobs" starts with Printers highlighted until a TopLevelPage
    /// notification says "jobs". The subscription made here is paired with the one removed in
    /// Dispose.
    /// </summary>
    protected override void OnInitialized()
    {
        base.OnInitialized();

        if (Nav.Uri.EndsWith("profile"))
            ProfileSelected();
        else
            PrintersSelected();

        NotifierService.PropertyChanged += OnNotification;
    }

    protected override async Task OnInitializedAsync()
    {
        // Asks the server about the capability once per component instance; the result is not
        // refreshed later.
        _showJobsLink = await ServerCapabilities.IsSupported("jobsFromAllPrinters");
    }

    /// <summary>
    /// Removing the handler stops the notifier from keeping a reference to this component and
    /// calling it after disposal.
    /// </summary>
    public void Dispose()
    {
        NotifierService.PropertyChanged -= OnNotification;
    }

    /// <summary>
    /// Callback method from the NotifierService whenever a notification is fired from anywhere in the application.
    /// 
    /// Must invoke the handling of the notification on the UI thread.
    /// </summary>
    private void OnNotification(object? sender, System.ComponentModel.PropertyChangedEventArgs e) => InvokeAsync(() =>
    {
        // The notifier can raise events on any thread, so the switch runs inside InvokeAsync on
        // the renderer's context; property names other than the two listed are ignored.
        switch (e.PropertyName)
        {
            case "Language":
                LanguageChanged();
                break;

            case "TopLevelPage":
                TopLevelPageChanged();
                break;
        }
    });

    /// <summary>
    /// Each Selected method sets all three properties together, so exactly one is "active". None of
    /// them re-renders by itself; callers rely on an event callback or on TopLevelPageChanged for
    /// that.
    /// </summary>
    private void PrintersSelected()
    {
        PrintersClasses = "active";
        ProfileClasses = String.Empty;
        JobsClasses = String.Empty;
    }

    private void ProfileSelected()
    {
        PrintersClasses = String.Empty;
        ProfileClasses = "active";
        JobsClasses = String.Empty;
    }

    private void JobsSelected()
    {
        PrintersClasses = String.Empty;
        ProfileClasses = String.Empty;
        JobsClasses = "active";
    }

    /// <summary>
    /// Re-renders so the L[...] labels are looked up again under the new culture.
    /// </summary>
    public void LanguageChanged() => StateHasChanged();

    /// <summary>
    /// Sets the currently selected page in the sidebar.
    /// </summary>
    public void TopLevelPageChanged()
    {
        // The flag becomes true only when the highlight actually moves, so repeated notifications
        // for the page already shown cause no render. For example, "jobs" while JobsClasses is
        // already "active" does nothing.
        var stateChanged = false;

        switch (NotifierService.TopLevelPage)
        {
            case "jobs":
                if (JobsClasses != "active")
                {
                    JobsSelected();
                    stateChanged = true;
                }
                break;

            case "profile":
                if (ProfileClasses != "active")
                {
                    ProfileSelected();
                    stateChanged = true;
                }
                break;

            // Any other value, including null, falls back to Printers.
            default:
                if (PrintersClasses != "active")
                {
                    PrintersSelected();
                    stateChanged = true;
                }
                break;
        }

        if (stateChanged) { StateHasChanged(); }
    }
    #pragma warning restore 1591
}
