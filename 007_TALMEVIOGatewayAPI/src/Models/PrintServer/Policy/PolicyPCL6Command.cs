namespace TALMEVIO.Gateway.API.Models.PrintServer.Policy
{
    /// <summary>
    /// A PCL6 command.
    /// </summary>
    public class PolicyPCL6Command : PolicyCommand
    {
        public string Operation { get; set; }
        public PolicyPCL6Attribute Attribute { get; set; }
        public PolicyPCL6Attribute Replacement { get; set; }
        public bool OnlyApplyOnce { get; set; }
    }
}
