namespace TALMEVIO.SNMP.BER
{
    /// <summary>
    /// Implements the SNMP noSuchInstance exception value (RFC 3416).
    /// </summary>
    public class NoSuchInstance : Null
    {
        public NoSuchInstance()
        {

        }

        // --
        public override BERIdentifierTag GetTag()
        {
            return BERIdentifierTag.NoSuchInstanceTag;
        }

        // --
        public override string ToString()
        {
            return "No Such Instance";
        }
    }
}
