namespace TALMEVIO.SNMP.BER
{
    /// <summary>
    /// Implements the SNMP END OF MIB VIEW type.
    /// </summary>
    public class EndOfMibView : Null
    {
        // --

        /// <summary>
        /// TAG for EndOfMIBView.
        /// </summary>
        public const int TAG_END_OF_MIB_VIEW = 0x02;
        
        // --

        /// <summary>
        /// Creates a new instance of <see cref="EndOfMibView"/>.
        /// </summary>
        public EndOfMibView()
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
            return BERIdentifierTag.EndOfMibTag;
        }

        // --

        /// <summary>
        /// Returns the current value of this instance as a string.
        /// </summary>
        /// 
        /// <returns>A string.</returns>
        public override string ToString()
        {
            return "End of MIB View";
        }
    }
}
