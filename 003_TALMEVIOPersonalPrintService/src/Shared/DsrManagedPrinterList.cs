using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using TALMEVIO.PersonalPrint.Service.Models.Print;
using TALMEVIO.PersonalPrint.Service.Areas.User.IPC;


namespace TALMEVIO.PersonalPrint.Service.Shared;


/// <summary>
/// A UI Widget component that displays all Driverless IPP Printers
/// </summary>
public class DsrManagedPrinterList : ComponentBase
{
    /// <summary>
    /// Localized string provider injected from .NET
    /// </summary>
    [Inject] private IStringLocalizer<Localization> L { get; set; } = default!;

    /// <summary>
    /// System Service IPC Client injected from .NET
    /// </summary>
    [Inject] private ISystemServiceIpc SystemServiceIpc { get; set; } = default!;

    /// <summary>
    /// Occurs when the user clicks on a ManagedPrinter object
    /// </summary>
    [Parameter] public EventCallback<ManagedPrinter> OnPrinterSelected { get; set; }

    /// <summary>
    /// Contains all the DSR printers returned by the System Service
    /// </summary>
    private List<ManagedPrinter>? DsrPrinters { get; set; }

    /// <summary>
    /// Error message to display when DSR Printer List fails to load
    /// </summary>
    private string ErrorMessage { get; set; } = string.Empty;
    
    /// <summary>
    /// The selected Driverless printer object
    /// </summary>
    private ManagedPrinter? SelectedPrinter { get; set; }

    /// <summary>
    /// True while a query is running; the loading text then replaces the list.
    /// </summary>
    private bool IsLoading { get; set; }


    /// <summary>
    /// Handler for component initialization event
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        await RefreshPrintersAsync();
    }

    
    /// <summary>
    /// Queries all DSR printers and repaints the list
    /// </summary>
    public async Task RefreshPrintersAsync()
    {
        // The selection is cleared first because the refreshed list holds new printer objects and
        // the old selection would match none of them.
        SelectedPrinter = null;
        IsLoading = true;
        // Clearing before the query makes an earlier failure message disappear on retry.
        ErrorMessage = string.Empty;
        try
        {
            var result = await SystemServiceIpc.GetDsrPrintersAsync();
            // Most recently updated first; printers with no update time sort last as if they had
            // the minimum time. On failure DsrPrinters keeps its previous value, so an old list
            // may show together with the error.
            DsrPrinters = result
                .OrderByDescending(p => p.LastUpdateTime ?? DateTimeOffset.MinValue)
                .ToList();
        }
        catch (Exception e)
        {
            // Only the message is shown; the exception itself is not rethrown, so initialization
            // still completes.
            ErrorMessage = e.Message;
        }
        finally
        {
            IsLoading = false;
        }
    }


    /// <summary>
    /// Sets the presently selected printer object
    /// </summary>
    private async Task SetSelectedPrinterAsync(ManagedPrinter printer)
    {
        // Stored before notifying the parent so GetSelectedPrinter already returns it inside the
        // handler.
        SelectedPrinter = printer;
        await OnPrinterSelected.InvokeAsync(printer);
    }

    
    /// <summary>
    /// Returns the presently selected printer object
    /// </summary>
    /// <returns></returns>
    public ManagedPrinter? GetSelectedPrinter() => SelectedPrinter;


    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "id", "dsr-printer-list");
        __builder.AddAttribute(2, "class", "d-flex flex-row flex-grow-1 flex-shrink-1 overflow-auto rounded");
        
        __builder.OpenElement(3, "div");
        __builder.AddAttribute(4, "class", "d-flex flex-column w-100 pr-1");
        
        // Display loading indicator
        if (IsLoading)
        {
            __builder.OpenElement(5, "p");
            __builder.AddAttribute(6, "class", "area-footer mb-0");
            __builder.AddContent(7, L["Loading..."]);
            __builder.CloseElement();
        }
        // If printers were found set the list within either a container
        else if (DsrPrinters is not null)
        {
            // Display a no printers found message
            if (DsrPrinters.Count == 0)
            {
                __builder.OpenElement(8, "div");
                __builder.AddAttribute(9, "class", "area-footer mb-0 w-100");
                
                __builder.OpenElement(10, "div");
                __builder.AddAttribute(11, "class", "alert alert-warning d-flex flex-column align-items-center");
                __builder.AddAttribute(12, "role", "alert");
                
                __builder.OpenElement(13, "div");
                
                __builder.OpenElement(14, "span");
                __builder.AddContent(15, L["No printers found."]);
                __builder.CloseElement();
                
                __builder.CloseElement();
                
                __builder.CloseElement();
                
                __builder.CloseElement();
            }
            
            // Display the list of DSR printers
            foreach (var printer in DsrPrinters)
            {
                __builder.OpenComponent<TALMEVIO.PersonalPrint.Service.Shared.ManagedPrinterItem>(16);
                __builder.AddAttribute(17, "Printer", printer);
                // Selection is decided with Equals, so it depends on how ManagedPrinter defines
                // equality.
                __builder.AddAttribute(18, "IsSelected", printer.Equals(SelectedPrinter));
                __builder.AddAttribute(19, "OnSelected", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<TALMEVIO.PersonalPrint.Service.Models.Print.ManagedPrinter>(this, SetSelectedPrinterAsync));
                // Keyed by printer Id so item components follow their printer when the order
                // changes after a refresh; ids must be unique or rendering fails.
                __builder.SetKey(printer.Id.ToString());
                __builder.CloseComponent();
                
            }
        }

        // Display error occurred while printers
        if (!string.IsNullOrEmpty(ErrorMessage))
        {
            __builder.OpenElement(20, "div");
            __builder.AddAttribute(21, "class", "area-footer mb-0 w-100");
                
            __builder.OpenElement(22, "div");
            __builder.AddAttribute(23, "class", "alert alert-danger d-flex flex-column align-items-center");
            __builder.AddAttribute(24, "role", "alert");
                
            __builder.OpenElement(25, "div");
                
            __builder.OpenElement(26, "span");
            __builder.AddContent(27, L["Failed to load printers"]);
            __builder.AddContent(28, ":");
            __builder.CloseElement();
                
            __builder.CloseElement();
                
            __builder.AddMarkupContent(29, "\n                    ");
                
            __builder.OpenElement(30, "div");
                
            __builder.OpenElement(31, "span");
            __builder.AddContent(32, ErrorMessage);
            __builder.CloseElement();
                
            __builder.CloseElement();
                
            __builder.CloseElement();
            
            __builder.CloseElement();
        }
        
        __builder.CloseElement();
        
        __builder.CloseElement();
    }
}
