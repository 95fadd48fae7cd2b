namespace TALMEVIO.Gateway.API.Models.PrintServer
{
    /// <summary>
    /// The <c>deliveredTo</c> member specifies the identifier of the device where the job was delivered.
    /// The <c>reason</c> member will be displayed as the completed reason, when <c>resultType</c> = <c>canceled</c>. It cannot be empty in these cases.
    /// If <c>resultType</c> = <c>delivered</c>, <c>reason</c> has no further meaning and can be a blank string.
    /// </summary>
    public class ReportLocalDeliveryResultRequest
    {
        /// <summary>
        /// Possible values:
        /// <c>delivered</c>: The job was delivered to the device with the specified <c>deliveredTo</c> identifier.
        /// <c>canceled</c>: The job could not be delivered to the device with the specified <c>deliveredTo</c> identifier for the reason specified in <c>reason</c>.
        /// </summary>
        public string? ResultType { get; set; } = Delivered;
        /// <summary>
        /// The device identifier to which the job was delivered, everytime string is not empty. By definition an empty print device id is equivalent to an empty <c>deliveredTo</c>.
        /// </summary>
        public string? DeliveredTo { get; set; }
        /// <summary>
        /// The reason for the completed job. Mandatory, if <c>resultType</c> = <c>canceled</c>. Otherwise has no meaning and can be null.
        /// </summary>
        public string? Reason { get; set; }
        /// <summary>
        /// <c>delivered</c>: The job was delivered to the device with the specified <c>deliveredTo</c> identifier.
        /// </summary>
        public const string Delivered = "delivered";
        /// <summary>
        /// <c>canceled</c>: The job could not be delivered to the device with the specified <c>deliveredTo</c> identifier for the reason specified in reason.
        /// </summary>
        public const string Canceled = "canceled";
    }
}
