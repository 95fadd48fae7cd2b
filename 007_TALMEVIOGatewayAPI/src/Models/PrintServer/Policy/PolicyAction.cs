namespace TALMEVIO.Gateway.API.Models.PrintServer.Policy
{
    /// <summary>
    /// One action of a rule: whether it applies, whether the user may override it, and its text value.
    /// </summary>
    public class PolicyAction
    {
        public bool Value { get; set; }
        public bool UserCanOverride { get; set; }
        public string ActionValue { get; set; }
        public string SourceRule { get; set; }
        public string SourceRuleDescription { get; set; }
    }
}
