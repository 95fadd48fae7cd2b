using TALMEVIO.SNMP.Exceptions;

namespace TALMEVIO.SNMP.BER
{
    /// <summary>
    /// An SMI IpAddress value: four octets of an IPv4 address in network order.
    /// </summary>
    public class IpAddress : IBERValue
    {
        public System.Net.IPAddress Value { get; set; } = System.Net.IPAddress.Any;

        // --
        public IpAddress()
        {

        }

        // --
        public BERIdentifierTag GetTag()
        {
            return BERIdentifierTag.IpAddressTag;
        }

        // --
        public int GetContentLength()
        {
            return 4;
        }

        // --
        public void ReadContent(byte[] buffer_, int offset_, int len_)
        {
            if (len_ != 4)
            {
                throw new BERException("IpAddress length must be 4, but received {0}", len_);
            }
            this.Value = new System.Net.IPAddress(new System.ReadOnlySpan<byte>(buffer_, offset_, 4));
        }

        // --
        public void WriteContent(byte[] buffer_, int offset_, int len_)
        {
            this.Value.MapToIPv4().GetAddressBytes().CopyTo(buffer_, offset_);
        }

        // --
        public override string ToString()
        {
            return this.Value.ToString();
        }
    }
}
