namespace TALMEVIO.Gateway.API.Models.PrintServer.Policy
{
    /// <summary>
    /// An escape sequence, with its bytes held as a hex string.
    /// </summary>
    public class PolicyEscapeSequence
    {
        public string Alias { get; set; }
        public string Hex { get; set; }
    }
}
