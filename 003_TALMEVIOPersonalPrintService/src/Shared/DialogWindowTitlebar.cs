using Microsoft.AspNetCore.Components;
using System.Runtime.InteropServices;
using Microsoft.JSInterop;
using Microsoft.Extensions.Localization;


namespace TALMEVIO.PersonalPrint.Service.Shared;


public class DialogWindowTitleBar : ComponentBase
{
    /// <summary>
    /// Whether to use the default bottom margin
    /// </summary>
    [Parameter] public bool UseDefaultBottomMargin { get; set; }

    
    /// <summary>
    /// Defaults to "dashboard-header"; give each title bar a distinct id when several are on one
    /// page.
    /// </summary>
    [Parameter] 
    public string Id { get; set; } = "dashboard-header";
    
    
    /// <summary>
    /// The operating system name (Mac, Windows, Linux)
    /// </summary>
    public readonly string OSName = TALMEVIO.Util.RuntimeInformationHelper.OsName;
    
    [Parameter]
    public bool Minimizable { get; set; } = true;
    
    [Parameter]
    public bool Maximizable { get; set; } = true;
    
    [Parameter]
    public bool Closeable { get; set; } = true;
    
    /// <summary>
    /// The title to display within the Title Bar
    /// </summary>
    [Parameter] public string? Title { get; set; }
    
    /// <summary>
    /// JS Runtime injected from .NET
    /// </summary>
    [Inject] private IJSRuntime JSRuntime { get; set; } = default!;

    /// <summary>
    /// NavigationManager injected from .NET
    /// </summary>
    [Inject] private NavigationManager NavigationManager { get; set; } = default!;

    
    /// <summary>
    /// Localized string provider injected from .NET
    /// </summary>
    [Inject] private IStringLocalizer<Localization> L { get; set; } = default!;


    /// <summary>
    /// Language changed
    /// </summary>
    public void LanguageChanged()
    {
        // Re-renders so localized text updates after a language switch.
        StateHasChanged();
    }


    /// <summary>
    /// Handles rendering completion
    /// </summary>
    /// <param name="firstRender"></param>
    /// <returns></returns>
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        // Initialize the window controls
        if (firstRender)
        {
            // Runs once after the first render because the script attaches to the buttons rendered
            // below, which must already exist in the DOM.
            await JSRuntime.InvokeVoidAsync("initializeWindowControls");
        }
    }


    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "header");
        __builder.AddAttribute(1, "id", Id);
        // The OS name in the class lets styles differ per platform. Example: a "Windows" name
        // gives "titlebar titlebar-Windows".
        __builder.AddAttribute(2, "class", $"titlebar titlebar-{OSName} {(UseDefaultBottomMargin ? "mb-2" : "")}");

        __builder.OpenElement(3, "div");
        __builder.AddAttribute(4, "class", "title");
        __builder.AddContent(5, Title ?? "Personal Print Manager");
        __builder.CloseElement();

        __builder.AddMarkupContent(6, "\n    <div class=\"flex-grow-1\"></div>");

        // Window controls are not displayed on macOS
        if (!RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
        {
            __builder.OpenElement(7, "div");
            __builder.AddAttribute(8, "class", "window-controls");

            // The buttons carry no Blazor handlers; their behaviour comes only from
            // initializeWindowControls finding them by class.
            if (Minimizable)
                __builder.AddMarkupContent(9, "<button type=\"button\" class=\"titlebar-btn btn-minimize-window\"><span class=\"window-controls-icon minimize-window\"></span></button>");

            if (Maximizable)
                __builder.AddMarkupContent(10, "<button type=\"button\" class=\"titlebar-btn btn-maximize-restore-window\"><span class=\"window-controls-icon maximize-restore-window\"></span></button>");

            if (Closeable)
                __builder.AddMarkupContent(11, "<button type=\"button\" class=\"titlebar-btn btn-close-window\"><span class=\"window-controls-icon close-window\"></span></button>");

            __builder.CloseElement();
        }

        __builder.CloseElement();
    }
}
