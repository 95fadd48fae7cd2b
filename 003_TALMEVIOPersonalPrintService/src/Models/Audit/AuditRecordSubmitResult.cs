namespace TALMEVIO.PersonalPrint.Service.Models.Audit
{
    /// <summary>
    /// Whether the system service took an audit record from a user service.
    /// </summary>
    public class AuditRecordSubmitResult
    {
        public bool Successful { get; set; }
    }
}
