namespace TALMEVIO.Gateway.API.Models.CardCode
{
    /// <summary>
    /// The user's card code change policy.
    /// </summary>
    public class CardCodeOptionsModel
    {
        /// <summary>
        /// Whether the user may change the code
        /// </summary>
        public bool ChangeAllowed { get; set; }

        /// <summary>
        /// Whether the user may choose the code rather than have one generated
        /// </summary>
        public bool CustomCodeAllowed { get; set; }

        /// <summary>
        /// Smallest code length
        /// </summary>
        public int MinLength { get; set; }

        /// <summary>
        /// Largest code length
        /// </summary>
        public int MaxLength { get; set; }
    }
}
