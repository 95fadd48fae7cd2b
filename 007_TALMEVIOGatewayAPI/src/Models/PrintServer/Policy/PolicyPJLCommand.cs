namespace TALMEVIO.Gateway.API.Models.PrintServer.Policy
{
    /// <summary>
    /// A PJL command.
    /// </summary>
    public class PolicyPJLCommand : PolicyCommand
    {
        public string Variable { get; set; }
        public string Value { get; set; }
        public string Comment { get; set; }
        public string Find { get; set; }
        public string Replace { get; set; }
    }
}
