namespace TALMEVIO.Gateway.API.Models.PrintServer.Policy
{
    /// <summary>
    /// A PCL6 attribute of a PCL6 command.
    /// </summary>
    public class PolicyPCL6Attribute
    {
        public string Attribute { get; set; }
        public string ValueType { get; set; }
        public string Value { get; set; }
    }
}
