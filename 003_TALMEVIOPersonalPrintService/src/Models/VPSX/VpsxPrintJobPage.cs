namespace TALMEVIO.PersonalPrint.Service.Models.VPSX
{
    /// <summary>
    /// One page of print server jobs.
    /// </summary>
    public class VpsxPrintJobPage
    {
        public List<VpsxPrintJob> Jobs { get; set; } = new List<VpsxPrintJob>();

        public VpsxPaginationInfo PaginationInfo { get; set; } = new VpsxPaginationInfo();
    }
}
