/*
 * Holds the currently selected printer and raises events when the selection changes or when
 * details for the selected printer arrive. Printers are matched by the local printer's full name.
 * PrintersChanged reconciles the selection with a fresh list. It picks the default printer when
 * nothing is selected, swaps in the new instance of the selected printer, or clears the selection
 * when that printer is gone.
 */
using TALMEVIO.PersonalPrint.Service.Models.Print;

namespace TALMEVIO.PersonalPrint.Service.Areas.User.Services.UI;

public class PrinterSelector
{
    public event EventHandler<PrinterSelectedEventArgs>? OnPrinterSelected;

    public event EventHandler<PrinterSelectedEventArgs>? OnSelectedPrinterDetailsLoaded;

    public LocalVpsxPrinter? SelectedPrinter { get; private set; }

    public string? GetSelectedPrinterFullName()
    {
        return SelectedPrinter?.LocalPrinter?.FullName;
    }

    public bool IsSelected(LocalVpsxPrinter? printer)
    {
        return IsSelected(printer?.LocalPrinter?.FullName);
    }

    /// <summary>
    /// Ordinal, case-sensitive match on the full name. A null or empty name never counts as
    /// selected, even when nothing is selected.
    /// </summary>
    public bool IsSelected(string? localFullPrinterName)
    {
        if (string.IsNullOrEmpty(localFullPrinterName))
        {
            return false;
        }
        return localFullPrinterName.Equals(SelectedPrinter?.LocalPrinter?.FullName);
    }

    public void SetSelected(LocalVpsxPrinter? printer)
    {
        var printerName = printer?.LocalPrinter?.FullName;
        // Clearing an already empty selection does nothing and raises no event.
        if (printerName == null && SelectedPrinter == null)
        {
            return;
        }
        // The same full name, ignoring case, counts as no change. For example, reselecting the
        // current printer raises no event and keeps the old instance.
        if (printerName != null && 
            printerName.Equals(SelectedPrinter?.LocalPrinter?.FullName, StringComparison.OrdinalIgnoreCase))
        {
            return;
        }
        SelectedPrinter = printer;
        OnPrinterSelected?.Invoke(this, new PrinterSelectedEventArgs(SelectedPrinter));
    }

    public void PrintersChanged(LocalVpsxPrinter[] printers)
    {
        if (SelectedPrinter == null)
        {
            // no printer selected yet, so select the default one
            var defaultPrinter = printers.FirstOrDefault(p => p.IsDefault);
            if (defaultPrinter != null)
            {
                SetSelected(defaultPrinter);
            }
        }
        else
        {
            // The match is by full name. The fresh instance replaces the stored one silently,
            // without raising OnPrinterSelected.
            var printer = printers.FirstOrDefault(IsSelected);
            if (printer != null)
            {
                // override the instance due to details being loaded
                SelectedPrinter = printer;
            }
            else
            {
                // the selected printer is no longer available
                SetSelected(null);
            }
        }
    }

    public void DetailsLoaded(LocalVpsxPrinter? printer)
    {
        // Details for any other printer are ignored. Only the selected printer's details raise the
        // event.
        if (IsSelected(printer))
        {
            OnSelectedPrinterDetailsLoaded?.Invoke(this, new PrinterSelectedEventArgs(printer));
        }
    }

    public bool HasSelection() => SelectedPrinter != null;
}
