using TALMEVIO.SNMP.Exceptions;

namespace TALMEVIO.SNMP.BER
{
    /// <summary>
    /// Implements the BER NULL type, which has no content.
    /// </summary>
    public class Null : IBERValue
    {
        // --

        /// <summary>
        /// Creates a new instance of <see cref="Null"/>.
        /// </summary>
        public Null()
        {

        }

        // --

        /// <summary>
        /// Gets the BER tag associated with this type.
        /// </summary>
        public virtual BERIdentifierTag GetTag()
        {
            return BERIdentifierTag.NullTag;
        }

        // --
        public int GetContentLength()
        {
            return 0;
        }

        // --
        public void ReadContent(byte[] buffer_, int offset_, int len_)
        {
            if (len_ != 0)
            {
                throw new BERException("{0} length must be 0, but received {1}", this.GetType().Name, len_);
            }
        }

        // --
        public void WriteContent(byte[] buffer_, int offset_, int len_)
        {
            // nothing to write
        }

        // --

        /// <summary>
        /// Returns the current value of this instance as a string.
        /// </summary>
        public override string ToString()
        {
            return "Null";
        }
    }
}
