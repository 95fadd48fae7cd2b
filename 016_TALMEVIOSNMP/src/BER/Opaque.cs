namespace TALMEVIO.SNMP.BER
{
    /// <summary>
    /// An SMI Opaque value: octets wrapping an arbitrary BER encoding, kept undecoded.
    /// </summary>
    public class Opaque : OctetString
    {
        public Opaque()
        {

        }

        // --
        public override BERIdentifierTag GetTag()
        {
            return BERIdentifierTag.OpaqueTag;
        }

        // --
        public override string ToString()
        {
            return BERUtils.BytesToHex(this.Bytes);
        }
    }
}
