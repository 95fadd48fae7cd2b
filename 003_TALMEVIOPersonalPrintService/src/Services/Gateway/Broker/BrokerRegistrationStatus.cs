namespace TALMEVIO.PersonalPrint.Service.Services.Gateway.Broker
{
    /// <summary>
    /// None (0) is the default and means no status is known, which differs from Unknown (4).
    /// </summary>
    public enum BrokerRegistrationStatus
    {
        None = 0, // A nonindicator of broker status
        Pending = 1,
        Approved = 2,
        Rejected = 3,
        Unknown = 4
    }
}
