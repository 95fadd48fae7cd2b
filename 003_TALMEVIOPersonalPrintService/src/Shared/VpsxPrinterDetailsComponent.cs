using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

using TALMEVIO.PersonalPrint.Service.Areas.User.Services.UI;


namespace TALMEVIO.PersonalPrint.Service.Shared;


/// <summary>
/// Details of the printer selected in <see cref="PrinterSelector"/>. It re-renders when the
/// selection changes and when the selected printer's details have been loaded.
/// </summary>
public class VpsxPrinterDetailsComponent : ComponentBase, IDisposable
{
    [Inject] private IStringLocalizer<Localization> L { get; set; } = default!;

    [Inject] private PrinterSelector PrinterSelector { get; set; } = default!;


    protected override void OnInitialized()
    {
        base.OnInitialized();

        // Removed again in Dispose, so the selector keeps no reference to a disposed component.
        PrinterSelector.OnPrinterSelected += OnSelectionChanged;
        PrinterSelector.OnSelectedPrinterDetailsLoaded += OnSelectionChanged;
    }

    /// <summary>
    /// A printer whose print server details are not loaded shows its local name only.
    /// </summary>
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        var selected = PrinterSelector.SelectedPrinter;

        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "id", "vpsx-printer-details");
        __builder.AddAttribute(2, "class", "d-flex flex-column feature-section");

        if (selected is null)
        {
            __builder.OpenElement(3, "span");
            __builder.AddContent(4, L["No printer selected."].Value);
            __builder.CloseElement();
        }
        else
        {
            var printer = selected.VpsxPrinter;
            AddDetail(__builder, 5, L["Name"].Value, selected.FormattedDisplayName());
            if (printer is not null && !selected.IsLoadFailed)
            {
                AddDetail(__builder, 6, L["Description"].Value, printer.LongName);
                AddDetail(__builder, 7, L["Location"].Value, printer.Location);
                AddDetail(__builder, 8, L["Department"].Value, printer.Department);
                AddDetail(__builder, 9, L["Contact"].Value, printer.Contact);
                AddDetail(__builder, 10, L["Status"].Value, printer.StatusInfo);
                AddDetail(__builder, 11, L["Queued Jobs"].Value, printer.QueuedJobs?.ToString());
                AddDetail(__builder, 12, L["Retained Jobs"].Value, printer.RetainedJobs?.ToString());
                AddDetail(__builder, 13, L["Color"].Value, printer.IsColor ? L["Yes"].Value : L["No"].Value);
                AddDetail(__builder, 14, L["Duplex"].Value, printer.IsDuplex ? L["Yes"].Value : L["No"].Value);
                AddDetail(__builder, 15, L["Staple"].Value, printer.IsStaple ? L["Yes"].Value : L["No"].Value);
            }
            else if (selected.IsLoadFailed)
            {
                __builder.OpenElement(16, "div");
                __builder.AddAttribute(17, "class", "alert alert-warning my-2");
                __builder.AddAttribute(18, "role", "alert");
                __builder.AddContent(19, L["The printer details could not be loaded."].Value);
                __builder.CloseElement();
            }
        }

        __builder.CloseElement();
    }

    public void Dispose()
    {
        PrinterSelector.OnPrinterSelected -= OnSelectionChanged;
        PrinterSelector.OnSelectedPrinterDetailsLoaded -= OnSelectionChanged;
    }

    /// <summary>
    /// The selector's events may be raised off the renderer's context, so the render is
    /// marshalled through InvokeAsync.
    /// </summary>
    private void OnSelectionChanged(object? sender, PrinterSelectedEventArgs e) => InvokeAsync(StateHasChanged);

    /// <summary>
    /// Empty values are left out. The contents of the region are numbered from 0 again, so the
    /// lines share them.
    /// </summary>
    private static void AddDetail(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder builder, int sequence, string caption, string? value)
    {
        if (string.IsNullOrEmpty(value))
        {
            return;
        }

        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "d-flex flex-row my-1");
        builder.OpenElement(2, "span");
        builder.AddAttribute(3, "class", "font-weight-bold mr-2");
        builder.AddContent(4, caption + ":");
        builder.CloseElement();
        builder.OpenElement(5, "span");
        builder.AddContent(6, value);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseRegion();
    }
}
