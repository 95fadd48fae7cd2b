using TALMEVIO.SNMP.Exceptions;

namespace TALMEVIO.SNMP.BER
{
    /// <summary>
    /// An SMI GAUGE value.
    /// </summary>
    public class Gauge32 : Unsigned32
    {
        #region Constructor

        /// <summary>
        /// Creates an instance of <see cref="Gauge32"/> for value 0.
        /// </summary>
        public Gauge32()
        {
            
        }

        // --

        public Gauge32(uint value_)
            :base(value_)
        {
            
        }

        #endregion

        // --

        #region Implementation of IBERValue

        /// <summary>
        /// Gets the tag associated with this type.
        /// </summary>
        public override BERIdentifierTag GetTag()
        {
            // This tag equals Unsigned32Tag, so a decoded value comes back as Unsigned32, not
            // Gauge32.
            return BERIdentifierTag.Gauge32Tag;
        }

        #endregion
    }
}
