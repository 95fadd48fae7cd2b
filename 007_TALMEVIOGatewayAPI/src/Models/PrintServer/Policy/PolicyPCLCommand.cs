namespace TALMEVIO.Gateway.API.Models.PrintServer.Policy
{
    /// <summary>
    /// A PCL command.
    /// </summary>
    public class PolicyPCLCommand : PolicyCommand
    {
        public string Value { get; set; }
    }
}
