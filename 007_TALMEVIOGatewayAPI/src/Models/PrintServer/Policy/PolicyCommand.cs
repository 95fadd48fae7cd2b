namespace TALMEVIO.Gateway.API.Models.PrintServer.Policy
{
    /// <summary>
    /// Base of the printer commands: the command type and the conditions it applies under.
    /// </summary>
    public class PolicyCommand
    {
        public string CommandType { get; set; }
        public PolicyConditionGroup IncludeConditions { get; set; }
        public PolicyConditionGroup ExcludeConditions { get; set; }
    }
}
