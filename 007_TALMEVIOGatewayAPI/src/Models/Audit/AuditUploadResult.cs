namespace TALMEVIO.Gateway.API.Models.Audit
{
    /// <summary>
    /// Result of an audit record upload.
    /// </summary>
    public class AuditUploadResult
    {
        /// <summary>
        /// Whether the records were stored
        /// </summary>
        public bool IsSuccess { get; set; }

        /// <summary>
        /// The error when they were not
        /// </summary>
        public GatewayErrorResponse Error { get; set; }
    }
}
