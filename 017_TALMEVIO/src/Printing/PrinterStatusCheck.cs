namespace TALMEVIO.Printing
{
    /// <summary>
    /// Printer language used to query status before printing, or None to skip the query.
    /// </summary>
    public enum PrinterStatusCheck
    {
        None,
        Pjl,
        Zpl,
        // Upper-case names used by callers.
        PJL = Pjl,
        ZPL = Zpl
    }
}
