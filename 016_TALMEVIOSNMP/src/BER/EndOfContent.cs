namespace TALMEVIO.SNMP.BER
{
    /// <summary>
    /// Implements the BER END OF CONTENT type.
    /// </summary>
    public class EndOfContent : Null
    {
        // --

        /// <summary>
        /// Creates a new instance of <see cref="EndOfContent"/>.
        /// </summary>
        public EndOfContent()
        {

        }

        // --

        /// <summary>
        /// Gets the BER tag associated with this type.
        /// </summary>
        /// 
        /// <returns>A <see cref="BERIdentifierTag"/>.</returns>
        public override BERIdentifierTag GetTag()
        {
            return BERIdentifierTag.EndOfContentTag;
        }

        // --

        /// <summary>
        /// Returns the current value of this instance as a string.
        /// </summary>
        /// 
        /// <returns>A string.</returns>
        public override string ToString()
        {
            return "End of Content";
        }
    }
}
