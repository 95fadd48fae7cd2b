namespace TALMEVIO.SNMP.BER
{
    /// <summary>
    /// Implements the SNMP noSuchObject exception value (RFC 3416).
    /// </summary>
    public class NoSuchObject : Null
    {
        public NoSuchObject()
        {

        }

        // --
        public override BERIdentifierTag GetTag()
        {
            return BERIdentifierTag.NoSuchObjectTag;
        }

        // --
        public override string ToString()
        {
            return "No Such Object";
        }
    }
}
