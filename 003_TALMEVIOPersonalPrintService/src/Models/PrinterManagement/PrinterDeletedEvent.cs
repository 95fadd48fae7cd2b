namespace TALMEVIO.PersonalPrint.Service.Models.PrinterManagement
{
    /// <summary>
    /// A local printer was deleted.
    /// </summary>
    public class PrinterDeletedEvent : EventArgs
    {
        public string PrinterName { get; set; }
    }
}
