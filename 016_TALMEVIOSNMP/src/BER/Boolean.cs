using TALMEVIO.SNMP.Exceptions;

namespace TALMEVIO.SNMP.BER
{
    /// <summary>
    /// Implements the BER BOOLEAN type: one octet, zero for false and 0xFF written for true.
    /// </summary>
    public class Boolean : IBERValue
    {
        public bool Value { get; set; }

        // --
        public Boolean()
        {

        }

        // --
        public BERIdentifierTag GetTag()
        {
            return BERIdentifierTag.BooleanTag;
        }

        // --
        public int GetContentLength()
        {
            return 1;
        }

        // --
        public void ReadContent(byte[] buffer_, int offset_, int len_)
        {
            if (len_ != 1)
            {
                throw new BERException("BOOLEAN length must be 1, but received {0}", len_);
            }
            this.Value = buffer_[offset_] != 0;
        }

        // --
        public void WriteContent(byte[] buffer_, int offset_, int len_)
        {
            buffer_[offset_] = this.Value ? (byte)0xFF : (byte)0x00;
        }

        // --
        public override string ToString()
        {
            return this.Value ? "true" : "false";
        }
    }
}
