namespace TALMEVIO.PersonalPrint.Service.Models.VPSX.JSON
{
    /// <summary>
    /// Envelope of the print server's AJAX replies: the payload is under "response".
    /// </summary>
    public class VpsxResponse<T>
    {
        public T? response { get; set; }
    }
}
