namespace TALMEVIO.Gateway.API.Models.CardCode
{
    /// <summary>
    /// A code change: the requested code (empty to have one generated) and, in the reply, the
    /// resulting code or the reason it was refused.
    /// </summary>
    public class CodeChangeResultModel
    {
        /// <summary>
        /// The code
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// Reason the change failed; null on success
        /// </summary>
        public CodeChangeError? Error { get; set; }
    }
}
