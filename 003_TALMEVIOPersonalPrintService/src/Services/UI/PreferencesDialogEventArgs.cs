/*
 * Reports which printer's preferences dialog changed and whether it is now open.
 */
using System;

namespace TALMEVIO.PersonalPrint.Service.Services.UI;

public class PreferencesDialogEventArgs : EventArgs
{
    public string? PrinterName { get; set; }
    public bool IsDialogOpen { get; set; }
}
