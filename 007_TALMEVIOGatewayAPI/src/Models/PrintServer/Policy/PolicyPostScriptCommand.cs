namespace TALMEVIO.Gateway.API.Models.PrintServer.Policy
{
    /// <summary>
    /// A PostScript command.
    /// </summary>
    public class PolicyPostScriptCommand : PolicyCommand
    {
        public string Section { get; set; }
        public string Command { get; set; }
        public bool AddToEnd { get; set; }
        public string Find { get; set; }
        public string Replace { get; set; }
        public string Feature { get; set; }
        public string Option { get; set; }
        public string Content { get; set; }
        public string WrapperBefore { get; set; }
        public string WrapperAfter { get; set; }
    }
}
