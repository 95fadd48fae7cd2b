namespace TALMEVIO.PersonalPrint.Service.Models.PrinterManagement
{
    /// <summary>
    /// Another local printer became the default printer.
    /// </summary>
    public class DefaultPrinterChangedEvent : EventArgs
    {
        public string LocalPrinterName { get; set; }
    }
}
