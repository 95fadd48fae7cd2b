namespace TALMEVIO.Gateway.API.Models.PrintServer.Policy
{
    /// <summary>
    /// The actions of a rule, one per effect.
    /// </summary>
    public class PolicyActions
    {
        public PolicyAction Monochrome { get; set; }
        public PolicyAction Duplex { get; set; }
        public PolicyAction Economode { get; set; }
        public PolicyAction DoNotPrint { get; set; }
        public PolicyAction Divert { get; set; }
    }
}
